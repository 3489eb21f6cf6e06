/*
 * Five Russian-named time spans from millisecond to day, numbered 0 to 4.
 */
namespace AlvaVio.Library
{
    public enum TimeSpans
    {
        Миллисекунда,
        Секунда,
        Минута,
        Час,
        День
    }
}
