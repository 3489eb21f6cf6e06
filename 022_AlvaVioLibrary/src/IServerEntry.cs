/*
 * Server entry contract with Current and Source strings and a parameterless Next method.
 */
namespace AlvaVio.Library
{
    public interface IServerEntry
    {
        string Current { get; }
        string Source { get; }
        void Next();
    }
}
