/*
 * Maps a bool or nullable bool binding value to WPF Visibility and back, with an "Inverse"
 * parameter flipping the result in both directions. If Convert throws, the exception is logged
 * through TimedTrace and Binding.DoNothing is returned, so the target keeps its current value.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using AlvaVio.Library;
using System.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Globalization;

namespace AlvaVio.Library
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                bool visibility = false;

                // Any other type, including null, leaves visibility false, so it shows as
                // Collapsed, or as Visible with Inverse.
                if (value is bool)
                    visibility = (bool)value;
                else if (value is bool?)
                {
                    var nullable = (bool?)value;
                    visibility = nullable.HasValue ? nullable.Value : false;
                }

                if (parameter != null)
                    if (parameter.ToString() == "Inverse")
                        visibility = !visibility;

                return visibility ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(true, ex);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible gives true; Hidden, Collapsed or a non-Visibility value all give false
            // before any inversion.
            bool visibility = (value is Visibility && (Visibility)value == Visibility.Visible);

            if (parameter != null)
                if (parameter.ToString() == "Inverse")
                    visibility = !visibility;

            return visibility;
        }
    }
}
