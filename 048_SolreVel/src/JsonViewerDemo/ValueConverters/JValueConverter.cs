/*
 * A one-way display converter wraps JSON string values in double quotes and shows JSON null as the
 * word Null. Every other token type, and any value that is not a JValue, is returned unchanged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JsonViewerDemo.ValueConverters
{
    public sealed class JValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var jValue = value as JValue;
            if (jValue != null)
                switch (jValue.Type)
                {
                    case JTokenType.String:
                        // For example, the string abc is shown as "abc", which keeps it distinct
                        // from a number or a boolean with the same text.
                        return $"\"{jValue.Value}\"";
                    case JTokenType.Null:
                        return "Null";
                }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can only be used for one way conversion.");
        }
    }
}
