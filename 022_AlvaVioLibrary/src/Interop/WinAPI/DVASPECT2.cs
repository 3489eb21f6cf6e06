/*
 * Two extra drawing aspects, 16 and 32, that continue the DVASPECT bit sequence.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum DVASPECT2
    {
        DVASPECT_OPAQUE = 16,
        DVASPECT_TRANSPARENT = 32,
    }
}
