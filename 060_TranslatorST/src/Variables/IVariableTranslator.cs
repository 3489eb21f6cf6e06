/*
 * Adds assignment text and target text to expression translation for variables.
 */
using TranslatorST.Expression;

namespace TranslatorST.Variables
{
    public interface IVariableTranslator : IExpressionTranslator
    {
        string Assign(IExpression expression);
        string AsTarget();
    }
}
