/*
 * Converts between a MiniMapMode value and a per-option boolean, so several toggles can bind to
 * one mode property, each passing its mode name as the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls
{
    public class MiniMapSelectorEqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A missing value or parameter leaves the target unchanged instead of reporting
                // false.
                if (value == null || parameter == null)
                    return Binding.DoNothing;

                // Compares the string forms: for example, value MiniMapMode.Rubber with parameter
                // "Rubber" gives true, and with "Scale" gives false.
                return value.ToString().Equals(parameter.ToString());
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a true value maps back, so switching an option off never writes to the source;
            // an unknown parameter also falls through to DoNothing.
            if (value is bool && (bool)value)
                switch (parameter?.ToString())
                {
                    case "Select":
                        return MiniMapMode.Select;
                    case "Rubber":
                        return MiniMapMode.Rubber;
                    case "Scale":
                        return MiniMapMode.Scale;
                }
            return Binding.DoNothing;
        }
    }
}
