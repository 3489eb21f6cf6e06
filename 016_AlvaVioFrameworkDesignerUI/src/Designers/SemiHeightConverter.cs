/*
 * Turns a double into a Thickness whose top and bottom are each a quarter of it, for one-way
 * bindings only.
 */
namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Library;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class SemiHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // For example, 40 gives 20, so top and bottom are 10 each. A value that is not a
                // double throws and is logged.
                double thickness = (double)value / 2;
                return new Thickness(0, thickness / 2, 0, thickness / 2);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                // DoNothing leaves the target value unchanged.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
