using System;

namespace AlvaVio.Library.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// OLE Automation date (days since 30.12.1899) with the time's full precision:
        /// DateTime.ToOADate rounds to milliseconds.
        /// </summary>
        public static double ToOADatePrecise(this DateTime time)
        {
            if (time == DateTime.MinValue)
                return 0;
            return (time - new DateTime(1899, 12, 30, 0, 0, 0, time.Kind)).Ticks / (double)TimeSpan.TicksPerDay;
        }
    }
}
