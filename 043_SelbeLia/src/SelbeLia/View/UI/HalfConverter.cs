/*
 * Halves a bound double, so 120.0 becomes 60.0, and passes any other value through unchanged;
 * one-way only, because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class HalfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
                return (double)value / 2;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
