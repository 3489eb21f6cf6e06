/*
 * Returns an expression as a Value when it is one or a decorator wrapping one, otherwise null.
 */
namespace TranslatorST.Expression
{
    internal static class ExpressionAsValue
    {
        public static Value AsValue(this IExpression expression)
        {
            if (expression is Value val) return val;
            if (expression is ExpressionDecorator exp) return (Value) exp;
            return null;
        }
    }
}
