/*
 * OLE activation flag whose only member, ACTIVATE_WINDOWLESS, equals 1.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum ACTIVATEFLAGS
    {
        ACTIVATE_WINDOWLESS = 1,
    }
}
