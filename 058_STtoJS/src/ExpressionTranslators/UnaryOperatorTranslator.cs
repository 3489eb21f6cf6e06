/*
 * Translates unary operators to JavaScript. NOT on a literal that has a boolean reading becomes a
 * ! prefix, other NOT operands go through the operator's function invocation, and the remaining
 * operators prefix the translated operand.
 */
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;


namespace STtoJS.ExpressionTranslators
{
    public class UnaryOperatorTranslator : IExpressionTranslator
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
                
                if (UnaryOperator.Expression is Value)
                {
                    Value value = (Value) UnaryOperator.Expression;
                    // A null from AsBool sends the literal down the function-invocation path
                    // below.
                    if (value.AsBool() != null)
                        return "!" + value.AsBool().ExpressionTranslator.Translate();
                }
                return UnaryOperator.UnaryFuncInvocation.ExpressionTranslator.Translate();
            }
          
            // Unary minus negates; unary plus leaves the operand as it is.
            return (UnaryOperator.Op == FixedLexeme.Minus ? "-" : "") + UnaryOperator.Expression.ExpressionTranslator.Translate();
        }
    }
}
