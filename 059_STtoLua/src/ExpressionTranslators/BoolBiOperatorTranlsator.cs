/*
 * Prints a binary comparison or logical operator as Lua infix text. When one operand is an integer
 * and the other is a BOOL, the integer side is converted with AsBool, so both sides print as
 * booleans. EQ and NE become Lua's == and ~=. Any other operator prints under its lexeme name.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;

namespace STtoLua.ExpressionTranslators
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
			BoolBiOperator.CheckOp();
			// The two operand types choose the conversion case below; when neither mixed case
			// matches, both operands print as they are.
			var firstType = BoolBiOperator.FirstExpression.CheckOp();
			var secondType = BoolBiOperator.SecondExpression.CheckOp();
			var result1 = BoolBiOperator.FirstExpression.ExpressionTranslator.Translate();
			var result2 = BoolBiOperator.SecondExpression.ExpressionTranslator.Translate();
			if (firstType.IsDerivedFrom(ElementaryType.ANY_INT) && secondType.IsDerivedFrom(ElementaryType.BOOL))
			{
				// This cast expects the integer operand to be a Value; any other expression kind
				// throws here.
				var bin = (Value)BoolBiOperator.FirstExpression;
				bin = bin.AsBool();
				result1 = bin.ExpressionTranslator.Translate();
				result2 = BoolBiOperator.SecondExpression.ExpressionTranslator.Translate();
			}
			else if (secondType.IsDerivedFrom(ElementaryType.ANY_INT) && firstType.IsDerivedFrom(ElementaryType.BOOL))
			{
				var bin = (Value)BoolBiOperator.SecondExpression;
				bin = bin.AsBool();
				result1 = BoolBiOperator.FirstExpression.ExpressionTranslator.Translate();
				result2 = bin.ExpressionTranslator.Translate();
			}
			 var op = BoolBiOperator.Op.ToString();
 			if (BoolBiOperator.Op == TranslatorST.Scanner.Lexeme.FixedLexeme.EQ)
			    op = "==";
			if (BoolBiOperator.Op == TranslatorST.Scanner.Lexeme.FixedLexeme.NE)
                op = "~=";
			return result1 + op + result2;
		}
	}
}
