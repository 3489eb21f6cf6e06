using System;
using System.Globalization;
using System.Windows.Data;

namespace AlvaVio.Library.CustomControls
{
    public class DoubleTruncToStringConverter : IValueConverter
    {
        // Whole numbers are returned as they are, other doubles as a string with two decimals.
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is double)
                {
                    // A whole double is returned as a double, not a string, so the target formats
                    // it. For example, 2.5 becomes "2.50". NaN fails the test and is formatted. F2
                    // uses the current culture, not the culture argument.
                    if (Math.Truncate((double)value) == (double)value)
                        return value;
                    else
                        return ((double)value).ToString("F2");
                }
                else
                    return value;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(true, e);
                // DoNothing leaves the target value unchanged.
                return Binding.DoNothing;
            }
        }

        // Method exists only to support two-way binding, but is
        // unused and, therefore, not supported.
        public Object ConvertBack(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
