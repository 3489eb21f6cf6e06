/*
 * Win32 PeekMessage option values: PM_NOREMOVE is 0, PM_REMOVE is 1 and PM_NOYIELD is 2.
 */
namespace AlvaVio.Library.Interop.Win32
{
    public enum PeekMessageFlags
    {
        PM_NOREMOVE = 0,
        PM_REMOVE = 1,
        PM_NOYIELD = 2,
    }
}
