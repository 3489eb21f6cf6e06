/*
 * Renders a uint severity as one of six Russian level names. SeverityUIEditor uses the same bands
 * to preselect and write back values.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SelbeLia.Common.TypeConverters
{
    public class SeverityTypeConverter : StringConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            // The value must be a boxed uint; any other type makes the cast throw.
            return UintToString((uint)value);
        }

        /// <summary>
        /// Each band excludes its lower bound: 150 is "Низкий", 151 is "Обычный", 950 is "Очень
        /// высокий" and 951 is "Максимальный".
        /// </summary>
        public static string UintToString(uint val)
        {
            if (val > 950)
            {
                return "Максимальный";
            }
            else if (val > 850)
            {
                return "Очень высокий";
            }
            else if (val > 700)
            {
                return "Высокий";
            }
            else if (val > 400)
            {
                return "Средний";
            }
            else if (val > 150)
            {
                return "Обычный";
            }
            return "Низкий";
        }
    }
}
