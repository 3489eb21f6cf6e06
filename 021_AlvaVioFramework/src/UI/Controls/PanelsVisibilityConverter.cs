/*
 * Combines several bound values into one visibility for a multi-binding. If every value is true
 * the result is Visible, and if any value is false it is Collapsed. If any value is not a bool,
 * the target is left unchanged. Converting back maps Visible to true and anything else to false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls
{
    public class PanelsVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Any input that is not a bool, such as an unset value while bindings initialise,
                // returns Binding.DoNothing and keeps the target's current value.
                foreach (object value in values)
                    if (!(value is bool))
                        return Binding.DoNothing;

                // Starting at true makes an empty array give Visible. For example, {true, false}
                // ANDs to false, which gives Collapsed.
                bool visible = true;

                foreach (object value in values)
                    visible &= (bool)value;

                return visible ? Visibility.Visible : Visibility.Collapsed;
            }
            catch(Exception exc)
            {
                TimedTrace.WriteException(exc);
                
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // A value that is not a Visibility yields an empty array. Otherwise exactly one
            // element comes back, however many sources there are.
            if (!(value is Visibility))
                return new object[] { };

            if ((Visibility)value == Visibility.Visible)
                return new object[] { true };

            return new object[] { false };
        }

        #endregion
    }
}
