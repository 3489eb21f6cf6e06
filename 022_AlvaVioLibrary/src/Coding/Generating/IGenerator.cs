/*
 * Contract for a type that returns its generated code as one string.
 */
namespace AlvaVio.Library.Coding.Generating
{
    public interface IGenerator
    {
        string GetCode();
    }
}
