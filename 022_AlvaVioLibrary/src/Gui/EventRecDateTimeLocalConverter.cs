using System;
using System.ComponentModel;
using System.Globalization;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// DateTimeLocalConverter for event record columns: UTC times are shown in local time in
    /// DateTimeFormat (the table settings' format).
    /// </summary>
    public class EventRecDateTimeLocalConverter : DateTimeLocalConverter
    {
        public string DateTimeFormat { get; set; } = "dd.MM.yyyy HH:mm:ss";

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime)
            {
                var time = (DateTime) value;
                if (time == DateTime.MinValue)
                    return "";
                return DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime().ToString(DateTimeFormat, culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
