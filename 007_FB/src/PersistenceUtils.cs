using System;
using System.ComponentModel;
using System.Globalization;
using AlvaVio.Library;

namespace FB
{
    /// <summary>
    /// Значения, хранимые в описаниях (XML) в строковом виде, в инвариантной культуре.
    /// </summary>
    public static class PersistenceUtils
    {
        /// <summary>
        /// Значение хранимого вида (строка или значение) в виде значения типа type; без типа - как есть.
        /// </summary>
        public static object ConvertPersistValue(object value, Type type)
        {
            if (type == null || value == null)
                return value;
            var text = value as string;
            if (text != null && type != typeof(string) && !type.IsEnum)
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            return ConversionUtils.Convert(value, type);
        }

        /// <summary>
        /// Строковый вид значения для хранения; null - null.
        /// </summary>
        public static string ToPersistString(object value)
        {
            if (value == null)
                return null;
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }
    }
}
