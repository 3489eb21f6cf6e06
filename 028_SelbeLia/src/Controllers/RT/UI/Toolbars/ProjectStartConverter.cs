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
                    // Only IDE gives true; every other mode, not just Normal, gives false.
                    if (mode == ProjectModes.IDE)
                        return true;
                    else
                        return false;
                }
                // Null or non-ProjectModes input leaves the target unchanged instead of forcing a
                // value.
                return Binding.DoNothing;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The mapping is lossy: a mode other than IDE or Normal that went out as false
                // comes back as Normal.
                if (value is bool)
                {
                    if ((bool)value)
                        return ProjectModes.IDE;
                    else
                        return ProjectModes.Normal;
                }
                // Non-bool input, including null, leaves the source untouched.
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
