/*
 * Three window style values, numbered 0 to 2 in declaration order.
 */
namespace AlvaVio.Library
{
    public enum WindowStyles
    {
        XP,
        Vista,
        MacOS
    }
}
