/*
 * Maps any non-null bound value to Visible and null to Collapsed; reverse conversion leaves the
 * source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ToolBar = System.Windows.Controls.ToolBar;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Editors
{
    public class NotNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                // Any exception is traced and the binding target keeps its current value instead
                // of receiving a visibility.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
