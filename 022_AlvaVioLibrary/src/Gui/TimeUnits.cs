/*
 * Five time units from Days down to Milliseconds, numbered 0 to 4.
 */
namespace AlvaVio.Library.Gui
{
    public enum TimeUnits
    {
        Days,
        Hours,
        Minutes,
        Seconds,
        Milliseconds
    }
}
