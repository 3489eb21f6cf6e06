/*
 * Models an ST IF statement as a first branch, an optional list of ELSIF branches and an optional
 * ELSE body. Each nested branch type holds a condition and its THEN body. ElseIfStatement reuses
 * the branch check and differs only in its translator and text. CheckDeclare checks the parts in
 * source order, and the whole statement's error text is that of its first branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
    [Serializable]
    public class IfStatemnet : Statement
    {
        [Serializable]
        public class IfThenStatement : Statement
        {
            public IExpression Expression { get; set; }

            public Statement Then { get; set; }

            public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators
                .GetIfThenStatementTranslator(this);

            /// <summary>
            /// The THEN body is checked before the condition's type is tested.
            /// </summary>
            public override void CheckDeclare()
            {
                Then.CheckDeclare();
                if (!DataTypes.ElementaryType.BOOL.BoolAssignableFrom(Expression))
                    throw new SemanticErrorMessage("ST.Common.Statement.If", null,
                        "ST.SemanticError.ExpectedExpressionOfType", Expression.ToString(), DataTypes.ElementaryType.BOOL.ToString());
            }

            public override string ErrorMessage()
            {
                // Shows only the condition, not the body.
                return $"{FixedLexeme.If.FixedWord}({Expression})\n";
            }
            public override string ToString()
            {
                return $"{FixedLexeme.If.FixedWord}({Expression})\n{Then}";
            }
        }

        [Serializable]
        public class ElseIfStatement : IfThenStatement
        {
            public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators
                .GetElseIfStatementTranslator(this);

            public override string ToString()
            {
                return $"{FixedLexeme.Elsif.FixedWord}({Expression})\n{Then}";
            }
        }

        /// <summary>
        /// Typed as Statement, so any statement is accepted here and no cast to IfThenStatement is
        /// made.
        /// </summary>
        public readonly Statement IfThen;
        public readonly List<Statement> ElseIfList;
        public readonly Statement Else;

        public IfStatemnet(Statement ifThen, List<Statement> elseIfList, Statement @else)
        {
            IfThen = ifThen;
            ElseIfList = elseIfList;
            Else = @else;
        }
        

        public override void CheckDeclare()
        {
            IfThen.CheckDeclare();
            // ElseIfList and Else are null when the source has no ELSIF or ELSE.
            ElseIfList?.ForEach(elseIf => elseIf.CheckDeclare());
            Else?.CheckDeclare();
        }

        public override string ErrorMessage()
        {
            return IfThen.ErrorMessage();
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators.GetIfStatementTranslator(this);
        
        public override string ToString()
        {
            // Each ELSIF starts on a new line, and ELSE adds a newline before its keyword. An IF
            // with one ELSIF and an ELSE therefore gives three blocks separated by newlines.
            return $"{IfThen}{(ElseIfList != null ? ElseIfList.Aggregate("", (res, elseIf) => res + "\n" + elseIf) : string.Empty)}{(Else != null ? $"\n{FixedLexeme.Else.FixedWord} {Else}" : string.Empty)}";
        }
    }
}
