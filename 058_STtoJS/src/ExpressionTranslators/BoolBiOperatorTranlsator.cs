/*
 * Prints a comparison or logical binary operator as infix JavaScript. When one side is an integer
 * and the other is BOOL, the integer side is first turned into a boolean. EQ and NE are rewritten
 * to JavaScript equality operators.
 */
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;

namespace STtoJS.ExpressionTranslators
{
    public class BoolBiOperatorTranlsator : IExpressionTranslator
    {
        private readonly BoolBiOperator BoolBiOperator;

        public BoolBiOperatorTranlsator(BoolBiOperator boolBiOperator)
        {
            BoolBiOperator = boolBiOperator;
        }


        string IExpressionTranslator.Translate()
        {
            // Called for its type-checking side effect. The result is not used.
            BoolBiOperator.CheckOp();

            IType typeFirst = BoolBiOperator.FirstExpression.CheckOp();
            IType typeSecond = BoolBiOperator.SecondExpression.CheckOp();

            var firstVal = BoolBiOperator.FirstExpression.ExpressionTranslator.Translate();
            var secondVal = BoolBiOperator.SecondExpression.ExpressionTranslator.Translate();

            // The integer operand is cast to Value and converted with AsBool, so this branch
            // expects that operand to be a Value and not a general expression. The other operand
            // is translated again unchanged.
            if (typeFirst.IsDerivedFrom(ElementaryType.ANY_INT) && typeSecond.IsDerivedFrom(ElementaryType.BOOL))
            {
                firstVal = ((Value)BoolBiOperator.FirstExpression).AsBool().ExpressionTranslator.Translate();
                secondVal = BoolBiOperator.SecondExpression.ExpressionTranslator.Translate();
            }
            else if (typeSecond.IsDerivedFrom(ElementaryType.ANY_INT) && typeFirst.IsDerivedFrom(ElementaryType.BOOL))
            {
                var val2 = ((Value)BoolBiOperator.SecondExpression).AsBool();
                firstVal = BoolBiOperator.FirstExpression.ExpressionTranslator.Translate();
                secondVal = val2.ExpressionTranslator.Translate();
            }

            // Any operator other than EQ and NE is printed with its ToString text as is.
            string opStr = BoolBiOperator.Op.ToString();
            if (BoolBiOperator.Op == FixedLexeme.EQ)
            {
                opStr = "==";
            }
            if (BoolBiOperator.Op == FixedLexeme.NE)
            {
                opStr = "!=";
            }
            

            // Nothing is added between the operands, neither spaces nor parentheses. Operator
            // grouping must already be handled by whatever surrounds this text.
            return firstVal + opStr  + secondVal;
        }
    }
}
