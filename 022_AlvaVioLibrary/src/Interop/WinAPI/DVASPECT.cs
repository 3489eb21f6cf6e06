/*
 * OLE drawing aspects as the power-of-two values 1, 2, 4 and 8.
 */
namespace AlvaVio.Library.Interop.WinAPI
{
    public enum DVASPECT
    {
        DVASPECT_CONTENT = 1,
        DVASPECT_THUMBNAIL = 2,
        DVASPECT_ICON = 4,
        DVASPECT_DOCPRINT = 8,
    }
}
