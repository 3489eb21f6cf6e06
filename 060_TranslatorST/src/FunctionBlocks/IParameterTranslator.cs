/*
 * Renders a parameter as a function argument, a by-reference argument or an output expression, and
 * exposes GetTempVar.
 */
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.FunctionBlocks
{
    public interface IParameterTranslator
    {
        string AsFuncArgument();
        string AsRefArgument();
        string AsOutputExpression();
        string GetTempVar { get; }
    }
}
