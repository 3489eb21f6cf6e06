/*
 * Models an ST WHILE loop with its condition and body. CheckDeclare checks the body first and then
 * requires the condition to be assignable to BOOL. ErrorMessage gives only the header line.
 * ToString adds the body and the closing keyword on separate lines.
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
    public class WhileStatement : Statement
    {
        public readonly IExpression Expression;
        public readonly Statement Statement;

        public WhileStatement(IExpression expression, Statement statement)
        {
            Expression = expression;
            Statement = statement;
        }



        public override void CheckDeclare()
        {
            Statement.CheckDeclare();
            if (!DataTypes.ElementaryType.BOOL.BoolAssignableFrom(Expression))
                throw new SemanticErrorMessage("ST.Common.Statement.While",
                    null, "ST.SemanticError.ExpectedExpressionOfType", Expression.ToString(), DataTypes.ElementaryType.BOOL.ToString());
        }

        public override string ErrorMessage()
        {
            // Only the loop header, so the error text stays on one line.
            return $"{FixedLexeme.While} {Expression} {FixedLexeme.Do}";
        }
        
        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators.GetWhileStatementTranslator(this);
        
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine($"{FixedLexeme.While} {Expression} {FixedLexeme.Do}");
            result.AppendLine($"{Statement}");
            result.Append($"{FixedLexeme.EndWhile.FixedWord}");
            return result.ToString();
        }
    }
}
