/*
 * An action that holds connections and parameters, and exposes a read-only type name string.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public interface IAction : IConnectionHolder, IParametersHolder{
        string Type { get; }
    }
}
