/*
 * OLE aspect info flag whose single member, DVASPECTINFOFLAG_CANOPTIMIZE, equals 1.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum AspectInfoFlag
    {
        DVASPECTINFOFLAG_CANOPTIMIZE = 1,
    }
}
