/*
 * Models an ST REPEAT loop, whose body runs before its UNTIL condition is tested. CheckDeclare
 * checks the body and then requires the condition to be assignable to BOOL. The condition is kept
 * as a RepeatExpressionDecorator, whose region is used in the error text.
 */
using System;
using System.Text;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
    [Serializable]
    public class RepeatStatement : Statement
    {
        public readonly RepeatExpressionDecorator Expression;
        public readonly Statement Statement;

        public RepeatStatement(Statement statement, RepeatExpressionDecorator expression)
        {
            Statement = statement;
            Expression = expression;
        }

        public override void CheckDeclare()
        {
            Statement.CheckDeclare();
            if (!DataTypes.ElementaryType.BOOL.BoolAssignableFrom(Expression))
                throw new SemanticErrorMessage("ST.Common.Statement.Repeat",
                    null, "ST.SemanticError.ExpectedExpressionOfType", Expression.ToString(), DataTypes.ElementaryType.BOOL.ToString());
        }

        public override string ErrorMessage()
        {
            // Prefixes the condition's region, so the error points at the UNTIL condition.
            return $"{Expression.Region} : {FixedLexeme.Until} {Expression}";
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators
            .GetRepeatStatementTranslator(this);

        public override string ToString()
        {
            // The buffer starts with the keyword and the body follows it directly. The UNTIL
            // condition and the closing keyword each get a line of their own.
            var result = new StringBuilder(FixedLexeme.Repeat.FixedWord);
            result.AppendLine(Statement.ToString());
            result.AppendLine($"{FixedLexeme.Until} {Expression} ");
            result.Append(FixedLexeme.EndRepeat.FixedWord);
            return result.ToString();
        }
    }
}
