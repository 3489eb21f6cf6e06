/*
 * An expression that holds a current Value, has its own translator and reports through Updatable
 * whether it can change.
 */
using TranslatorST.Expression;

namespace TranslatorST.Variables
{
    public interface IVariable : IExpression
    {
        Value Value { get; set; }
        IVariableTranslator VariableTranslator { get; }
        bool Updatable();
    }
}
