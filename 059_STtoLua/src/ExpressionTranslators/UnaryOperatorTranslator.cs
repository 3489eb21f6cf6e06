/*
 * Translates prefix operators into Lua: boolean NOT becomes the not keyword, NOT on other types
 * defers to its function invocation, and minus becomes a leading hyphen.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
    /// <summary>
    /// Translates NOT, unary minus and unary plus.
    /// </summary>
    public class UnaryOperatorTranslator: IExpressionTranslator
    {
        private readonly UnaryOperator UnaryOperator;

        public UnaryOperatorTranslator(UnaryOperator unaryOperator)
        {
            UnaryOperator = unaryOperator;
        }

        public string Translate()
        {
            if (UnaryOperator.Op == FixedLexeme.Not)
            {
                var val = (UnaryOperator.Expression as Value);
                var boolVal = val;
                // A literal that converts to a boolean is printed as that boolean after not.
                if (val != null && boolVal.AsBool() != null)
                    return  "not " + boolVal.AsBool().ExpressionTranslator.Translate();
                // Non-boolean operands take the bitwise path through UnaryFuncInvocation.
                if ( UnaryOperator.CheckOp().IsDerivedFrom(ElementaryType.BOOL))
                    return "not " + UnaryOperator.Expression.ExpressionTranslator.Translate();
                else
                    return UnaryOperator.UnaryFuncInvocation.ExpressionTranslator.Translate();
            }
            else
            {
                // Any operator other than Minus, including unary plus, leaves the operand
                // unchanged.
                return (UnaryOperator.Op == FixedLexeme.Minus ? "-" : "") + UnaryOperator.Expression.ExpressionTranslator.Translate();

            }
        }
    }
}
