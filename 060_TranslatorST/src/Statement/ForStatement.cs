/*
 * Models an ST FOR loop with its control variable assignment, TO bound, optional BY step and body.
 * CheckDeclare checks the body and then the initial assignment. It then requires the control
 * variable, TO and BY to be integers. ErrorMessage and ToString rebuild the loop header and leave
 * out BY when the default step is in use.
 */
using System;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
    [Serializable]
    public class ForStatement : Statement
    {
        /// <summary>
        /// Shared default step of INT 1, used when the source gives no BY. The header text compares
        /// By against this exact instance.
        /// </summary>
        static readonly Value SimpleBy = new Value(DataTypes.ElementaryType.INT, 1);
        public readonly Assigment ControlVarAssigment;
        public readonly IExpression To;
        public readonly IExpression By;
        public readonly Statement Statement;
        
        public ForStatement(Assigment controlVarAssigment, IExpression to, IExpression by, Statement statement)
        {
            ControlVarAssigment = controlVarAssigment;
            To = to;
            // A missing BY is replaced by the shared default, so By is never null after
            // construction.
            By = by ?? SimpleBy;
            Statement = statement;
        }

        public override void CheckDeclare()
        {
            // The body is checked before the header. After that, the first header check that fails
            // throws and skips the checks that follow it.
            Statement.CheckDeclare();
            ControlVarAssigment.CheckDeclare();
            // Only the first assigned variable is taken as the control variable.
            if (!ControlVarAssigment.Variables[0].CheckOp().IsDerivedFrom(DataTypes.ElementaryType.ANY_INT))
                throw new SemanticErrorMessage("ST.Common.Statement.For",
                    null, "ST.SemanticError.ExpectedExpressionOfType",
                    ControlVarAssigment.Variables[0].ToString(), 
                    DataTypes.ElementaryType.ANY_INT.ToString());
            if (!DataTypes.ElementaryType.ANY_INT.IsAssignableFrom(To.CheckOp()))
                throw new SemanticErrorMessage("ST.Common.Statement.For", 
                    null, "ST.SemanticError.ExpectedExpressionOfType", 
                    To.ToString(), 
                    DataTypes.ElementaryType.ANY_INT.ToString());
            if (!DataTypes.ElementaryType.ANY_INT.IsAssignableFrom(By.CheckOp()))
                throw new SemanticErrorMessage("ST.Common.Statement.For", 
                    null, "ST.SemanticError.ExpectedExpressionOfType", 
                    By.ToString(),
                    DataTypes.ElementaryType.ANY_INT.ToString());
        }

        public override string ErrorMessage()
        {
            // The cast forces a reference comparison, so only the shared default is hidden. An
            // explicit BY 1 in the source still prints, as in FOR i := 1 TO 10 BY 1 DO.
            return $"{FixedLexeme.For.FixedWord} {ControlVarAssigment} {FixedLexeme.To.FixedWord} {To} {((object)By == SimpleBy ? string.Empty : $"{FixedLexeme.By.FixedWord} {By} ")}{FixedLexeme.Do}";
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators.GetForStatementTranslator(this);

        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            result.AppendLine($"{FixedLexeme.For.FixedWord} {ControlVarAssigment} {FixedLexeme.To.FixedWord} {To} {((object)By == SimpleBy ? string.Empty : $"{FixedLexeme.By.FixedWord} {By} ")}{FixedLexeme.Do}");
            result.AppendLine($"{Statement}");
            result.Append($"{FixedLexeme.EndFor.FixedWord}");
            return result.ToString();

        }
    }
}
