/*
 * OLE hit-test result codes: outside 0, transparent 1, close 2 and hit 3.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum HITRESULT
    {
        HITRESULT_OUTSIDE = 0,
        HITRESULT_TRANSPARENT = 1,
        HITRESULT_CLOSE = 2,
        HITRESULT_HIT = 3
    }
}
