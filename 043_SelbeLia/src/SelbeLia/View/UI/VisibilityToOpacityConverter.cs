/*
 * Maps a bool to opacity: true gives 1.0 and false gives 0.1. Other values are parsed from their
 * ToString text, so "False" gives 0.1, while unparseable text gives Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class VisibilityToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = true;

            if (!(value is bool))
            {
                // Null skips the parse and keeps the default true, so null gives full opacity 1.0.
                if (value != null && !bool.TryParse(value.ToString(), out visibility))
                {
                    return Binding.DoNothing;
                }
            }
            else
            {
                visibility = (bool)value;
            }

            return visibility ? 1.0 : 0.1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
