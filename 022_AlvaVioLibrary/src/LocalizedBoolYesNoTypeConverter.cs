using System;
using System.ComponentModel;
using System.Globalization;

namespace AlvaVio.Library
{
    /// <summary>
    /// Логическое значение в сетке свойств как "Да"/"Нет".
    /// </summary>
    public class LocalizedBoolYesNoTypeConverter : BooleanConverter
    {
        public const string Yes = "Да";
        public const string No = "Нет";

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
                return (bool) value ? Yes : No;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                if (string.Equals(text.Trim(), Yes, StringComparison.CurrentCultureIgnoreCase))
                    return true;
                if (string.Equals(text.Trim(), No, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
