using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace AlvaVio.Library
{
    public static class ConversionUtils
    {
        /// <summary>
        /// Приведение значения (в том числе из БД) к типу T: null и DBNull дают default(T).
        /// </summary>
        public static T Convert<T>(this object value)
        {
            return (T) Convert(value, typeof(T));
        }

        /// <summary>
        /// Приведение к type в инвариантной культуре; null и DBNull дают значение по умолчанию типа,
        /// перечисления получаются из своих чисел или имен, Nullable - из значения базового типа.
        /// </summary>
        public static object Convert(this object value, Type type)
        {
            if (value == null || value is DBNull)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return Convert(value, underlying);
            if (type.IsEnum)
            {
                if (value is string)
                    return Enum.Parse(type, (string) value, true);
                return Enum.ToObject(type, System.Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            if (value.GetType().IsEnum)
                value = System.Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ASCII-байты строки ровно length штук: длинная строка обрезается, короткая дополняется нулями.
        /// </summary>
        public static byte[] GetASCIIString(string value, int length)
        {
            var result = new byte[length];
            if (!string.IsNullOrEmpty(value))
            {
                var bytes = Encoding.ASCII.GetBytes(value);
                Array.Copy(bytes, result, Math.Min(bytes.Length, length));
            }
            return result;
        }

        /// <summary>
        /// Байты строки с длиной впереди (2 байта, младший первым).
        /// </summary>
        public static byte[] GetASCIIStringWithLength(string value)
        {
            return WithLength(Encoding.ASCII.GetBytes(value ?? ""));
        }

        public static byte[] GetUTF8StringWithLength(string value)
        {
            return WithLength(Encoding.UTF8.GetBytes(value ?? ""));
        }

        private static byte[] WithLength(byte[] bytes)
        {
            return BitConverter.GetBytes((ushort) bytes.Length).Concat(bytes).ToArray();
        }

        /// <summary>
        /// Байты в шестнадцатеричном виде через пробел, например "0A FF 01".
        /// </summary>
        public static string ByteArrayToString(this byte[] bytes)
        {
            if (bytes == null)
                return "null";
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }

        public static DateTime FILETIMELongToDateTimeUtc(long fileTime)
        {
            return DateTime.FromFileTimeUtc(fileTime);
        }
    }
}
