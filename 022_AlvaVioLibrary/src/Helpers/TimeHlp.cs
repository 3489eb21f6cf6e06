using System;
using System.Globalization;

namespace AlvaVio.Library.Helpers
{
    /// <summary>
    /// Время в строках: разбор сохраненных (инвариантная культура) и вывод для пользователя.
    /// </summary>
    public static class TimeHlp
    {
        /// <summary>
        /// Время из строки, записанной в инвариантной культуре; пустая или неверная строка дает DateTime.MinValue.
        /// </summary>
        public static DateTime TryParseDateTime(string value)
        {
            DateTime result;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Интервал из строки; пустая или неверная строка дает TimeSpan по умолчанию (ноль).
        /// </summary>
        public static TimeSpan TryParseTimeSpanDefault(string value)
        {
            TimeSpan result;
            if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out result))
                return result;
            return default(TimeSpan);
        }

        public static string GetReadableDate(DateTime time)
        {
            return time.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        public static string GetReadableDateTime(DateTime time)
        {
            return time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Время UTC в местном времени; DateTime.MinValue (не задано) дает пустую строку.
        /// </summary>
        public static string GetReadableDateTimeLocal(DateTime utcTime)
        {
            if (utcTime == DateTime.MinValue)
                return "";
            return GetReadableDateTime(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc).ToLocalTime());
        }
    }
}
