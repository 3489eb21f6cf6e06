/*
 * One-way converter that leaves whole-number doubles as they are and turns other doubles into text
 * with two decimals. Non-double values pass through.
 */
using System;
using System.Windows.Data;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls
{
    public class DoubleTruncToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is double)
                {
                    // For 3.0 the double itself is returned; for 3.14159 the result is the string
                    // "3.14".
                    if (Math.Truncate((double)value) == (double)value)
                    {
                        return value;
                    }
                    // No format provider is passed, so the current thread culture sets the decimal
                    // separator, not the culture argument.
                    return String.Format("{0:0.00}", (double)value);
                }
                return value;
            }
            catch (Exception ex)
            {
                // Binding.DoNothing keeps the target's current value after the exception is
                // logged.
                TimedTrace.WriteException(true, ex);
                return Binding.DoNothing;
            }

        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
