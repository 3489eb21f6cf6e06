/*
 * Parameter direction: input, output or both, numbered zero to two by declaration order.
 */
namespace BelvaLia.Interpreters.Core
{
    public enum ParameterType
    {
        Input,
        Output,
        Both
    }
}
