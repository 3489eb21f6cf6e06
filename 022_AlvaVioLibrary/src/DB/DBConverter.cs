using System;

namespace AlvaVio.Library.DB
{
    /// <summary>
    /// Значения для параметров и из результатов запросов к БД: DBNull вместо null, время в
    /// пределах типа datetime SQL.
    /// </summary>
    public static class DBConverter
    {
        public static readonly DateTime SqlMinTime = new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime SqlMaxTime = new DateTime(9999, 12, 31, 23, 59, 59, 997, DateTimeKind.Utc);

        /// <summary>
        /// Значение поля как T; DBNull и null дают default(T).
        /// </summary>
        public static T ConvertDBValue<T>(this object value)
        {
            return ConversionUtils.Convert<T>(value);
        }

        /// <summary>
        /// Время из поля (хранится в UTC); DBNull и null дают null.
        /// </summary>
        public static DateTime? ConvertDBTime(this object value)
        {
            if (value == null || value is DBNull)
                return null;
            return DateTime.SpecifyKind(Convert.ToDateTime(value), DateTimeKind.Utc);
        }

        /// <summary>
        /// Время в пределах SqlMinTime..SqlMaxTime.
        /// </summary>
        public static DateTime CorrectTime(this DateTime time)
        {
            if (time < SqlMinTime)
                return SqlMinTime;
            if (time > SqlMaxTime)
                return SqlMaxTime;
            return time;
        }

        public static object CorrectTime(this DateTime? time)
        {
            return time.HasValue ? CorrectTime(time.Value) : DBNull.Value;
        }

        public static object ConvertNullableToDBType(this object value)
        {
            return value ?? DBNull.Value;
        }

        public static object ConvertNullableToDBType<T>(this T? value) where T : struct
        {
            return value.HasValue ? (object) value.Value : DBNull.Value;
        }

        /// <summary>
        /// Бесконечность и NaN в БД не записываются: вместо них DBNull.
        /// </summary>
        public static object ConvertDouble(this double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return DBNull.Value;
            return value;
        }
    }
}
