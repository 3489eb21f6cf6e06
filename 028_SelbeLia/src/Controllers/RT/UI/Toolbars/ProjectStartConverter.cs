/*
 * Converts between a ProjectModes value and a bool for WPF bindings, such as a toggle's checked
 * state. Convert yields true only for Start, and ConvertBack maps true to Start and false to Stop.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Controllers.RT.UI.Toolbars
{
    public class ProjectStartConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is ProjectModes)
                {
                    ProjectModes mode = (ProjectModes)value;
                    // Only Start gives true.
                    if (mode == ProjectModes.Start)
                        return true;
                    else
                        return false;
                }
                // Input that is not a ProjectModes value, including null, leaves the target
                // unchanged instead of producing a bool.
                return Binding.DoNothing;
            }
            catch (Exception ex)
            {
                // Any exception is traced and swallowed, so it does not propagate out of the
                // converter into the binding.
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is bool)
                {
                    // The round trip is not symmetric: a mode other than Start converts to false,
                    // which converts back to Stop.
                    if ((bool)value)
                        return ProjectModes.Start;
                    else
                        return ProjectModes.Stop;
                }
                return Binding.DoNothing;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }
    }
}
