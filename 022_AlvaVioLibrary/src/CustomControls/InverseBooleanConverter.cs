/*
 * Negates a bool for bindings in both directions. Any other value, null included, returns
 * Binding.DoNothing, so the binding leaves its target or source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlvaVio.Library.CustomControls
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool)) return Binding.DoNothing;

            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool)) return Binding.DoNothing;

            return !(bool) value;
        }
    }
}
