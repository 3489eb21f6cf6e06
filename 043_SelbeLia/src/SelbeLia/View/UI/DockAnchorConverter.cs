/*
 * Maps direction text to a WPF Dock value for a multi-binding. The second bound value acts as an
 * override when it names a direction. Otherwise the first value is parsed through the single-value
 * Convert. Both paths read "Down" as Dock.Bottom and accept Dock names such as "Left".
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.View.UI.Dialogs;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class DockAnchorConverter : IMultiValueConverter
    {

        #region Interface 'IValueConverter' im

        /// <summary>
        /// Helper called by the multi-value Convert for the first value. Text that is neither
        /// "Down" nor a parsable Dock name falls back to Dock.Top, so "Up" and "Center" both give
        /// Top.
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if ( ( value is null ) ) return Binding.DoNothing;
            if ( value.ToString() == "Down" )
            {
                return Dock.Bottom;
            }
            Dock result;
            if ( Enum.TryParse( value.ToString(), out result ) ) return result;
            return Dock.Top;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Interface 'IMultiValueConverter' im

        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            if ( ( values is null ) ) return Binding.DoNothing;
            if ( values.Length == 0 ) return Binding.DoNothing;
            // With a single value there is no override to check.
            if ( values.Length == 1 )
                return Convert( values[0], targetType, parameter, culture );

            if ( !(values[1] is null) )
            {
                string str = values[1].ToString();
                // "NONE" in any letter case means no override, so the first value decides.
                if ( str.ToUpper() != "NONE" )
                {
                    if ( str == "Down" )
                    {
                        return Dock.Bottom;
                    }
                    else if ( str == "Up" )
                    {
                        return Dock.Top;
                    }
                    else if ( Enum.TryParse( str, out Dock dock ) )
                        return dock;
                }
            }

            // The second value is skipped when it is null, NONE or unparsable. For example,
            // ["Left", "None"] gives Dock.Left, while ["Left", "Down"] gives Dock.Bottom.
            if ( values[0] is null ) return Binding.DoNothing;
            return Convert( values[0].ToString(), targetType, parameter, culture );

        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
