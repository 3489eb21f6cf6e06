/*
 * OLE extent modes: DVEXTENT_CONTENT is 0 and DVEXTENT_INTEGRAL is 1.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum ExtentMode
    {
        DVEXTENT_CONTENT = 0,
        DVEXTENT_INTEGRAL = 1,
    }
}
