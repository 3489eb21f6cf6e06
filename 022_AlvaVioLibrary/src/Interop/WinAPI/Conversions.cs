using System;
using System.Drawing;

namespace AlvaVio.Library.Interop.WinAPI
{
    public static class Conversions
    {
        /// <summary>
        /// Время UTC в FILETIME; время раньше 1601 года (например DateTime.MinValue) дает 0.
        /// </summary>
        public static FILETIME DateTimeUtcToFILETIME(this DateTime time)
        {
            if (time.Year < 1601)
                return new FILETIME(0);
            return new FILETIME(DateTime.SpecifyKind(time, DateTimeKind.Utc).ToFileTimeUtc());
        }

        /// <summary>
        /// Время UTC или null ("не задано", FILETIME 0) в FILETIME.
        /// </summary>
        public static FILETIME DateTimeUtcToFILETIME(this DateTime? time)
        {
            return time == null ? new FILETIME(0) : time.Value.DateTimeUtcToFILETIME();
        }

        public static DateTime FILETIMEToDateTimeUtc(this FILETIME time)
        {
            return DateTime.FromFileTimeUtc(time.ToInt64());
        }

        /// <summary>
        /// Местное время из FILETIME (FILETIME хранит UTC).
        /// </summary>
        public static DateTime FILETIMEToDateTime(this FILETIME time)
        {
            return DateTime.FromFileTime(time.ToInt64());
        }

        /// <summary>
        /// Время в виде числа FILETIME (UTC); местное время переводится в UTC.
        /// </summary>
        public static long DateTimeToFILETIMELong(this DateTime time)
        {
            return time.ToFileTime();
        }

        /// <summary>
        /// Время из FILETIME; нулевое значение означает "не задано" и дает null.
        /// </summary>
        public static DateTime? GetNullableDateTimeFrom(FILETIME time)
        {
            var value = time.ToInt64();
            return value == 0 ? (DateTime?) null : DateTime.FromFileTimeUtc(value);
        }

        public static COMRECT RectangleToCOMRECT(Rectangle rectangle)
        {
            return new COMRECT { left = rectangle.Left, top = rectangle.Top, right = rectangle.Right, bottom = rectangle.Bottom };
        }
    }
}
