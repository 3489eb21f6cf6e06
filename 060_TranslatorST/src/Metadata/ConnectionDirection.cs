/*
 * Two directions: Forward is 0, so it is the default, and Backward is 1.
 */
namespace TranslatorST.Metadata
{
    public enum ConnectionDirection
    {
        Forward = 0,
        Backward = 1
    }
}
