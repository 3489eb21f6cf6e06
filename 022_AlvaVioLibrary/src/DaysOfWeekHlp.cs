using System;

namespace AlvaVio.Library
{
    public static class DaysOfWeekHlp
    {
        /// <summary>
        /// The DaysOfWeek flag of a day of the week.
        /// </summary>
        public static DaysOfWeek ConvertDayOfWeek(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return DaysOfWeek.Monday;
                case DayOfWeek.Tuesday: return DaysOfWeek.Tuesday;
                case DayOfWeek.Wednesday: return DaysOfWeek.Wednesday;
                case DayOfWeek.Thursday: return DaysOfWeek.Thursday;
                case DayOfWeek.Friday: return DaysOfWeek.Friday;
                case DayOfWeek.Saturday: return DaysOfWeek.Saturday;
                default: return DaysOfWeek.Sunday;
            }
        }
    }
}
