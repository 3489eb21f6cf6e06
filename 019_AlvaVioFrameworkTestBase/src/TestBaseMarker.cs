/*
 * Declares an empty public class in the test base namespace.
 */
namespace AlvaVio.Framework.TestBase
{
    public class TestBaseMarker
    {
    }
}
