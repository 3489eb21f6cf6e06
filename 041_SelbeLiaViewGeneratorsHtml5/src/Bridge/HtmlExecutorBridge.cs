/*
 * Declares checks for whether a named parameter, and its connections, are supported.
 */
namespace SelbeLia.View.Generators.Html5.Bridge
{
    public interface IRestrictor
    {
        bool IsSupported(string parameterName);
    }

    public interface IConnectionRestrictor : IRestrictor
    {
        bool IsConnectionsSupported(string parameterName);
    }
}
