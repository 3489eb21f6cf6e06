/*
 * Tells whether a ConverterType matches a pair of flags, returning a bool for a multi-binding.
 * Each flag combination selects one type: both false means Table, both true means Linear, first
 * only means Interval, and second only means No.
 */
using SelbeLia.View.UI.Dialogs;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class FlagsToItems2 : IMultiValueConverter
    {
        #region Interface 'IMultiValueConverter' im

        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Exactly three values typed bool, bool and ConverterType are required. Anything else
            // leaves the target unchanged.
            if ( values.Length != 3 )
                return Binding.DoNothing;

            if ( !( values[0] is bool ) )
                return Binding.DoNothing;
            if ( !( values[1] is bool ) )
                return Binding.DoNothing;
            if ( !( values[2] is ConverterType ) )
                return Binding.DoNothing;

            bool param1 = (bool)values[0];
            bool param2 = (bool)values[1];
            ConverterType param3 = (ConverterType)values[2];

            if ( !param1 && !param2 )
                return ( ConverterType.Table == param3 );
            if ( param1 && param2 )
                return ( ConverterType.Linear == param3 );
            // For example, (true, false, Interval) gives true and (true, false, Table) gives
            // false.
            if ( param1 && !param2 )
                return ( ConverterType.Interval == param3 );
            if ( !param1 && param2 )
                return ( param3 == ConverterType.No );

            // The four cases above cover every flag pair, so this return is never reached.
            return Binding.DoNothing;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new Exception();
        }
        #endregion
    }
}
