/*
 * Builds DataGrid text columns from an ItemInstance array, one column per item in array order.
 * Without a converter parameter, each column gets an equal star width and the item itself as its
 * header. With any non-null parameter, width, header and visibility are instead bound to the
 * item's Width, Header and Visibility property entries. The width binding goes through
 * StringToLengthConverter, which turns width text into a DataGridLength.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class ItemInstanceToColumnsConverter : IValueConverter
    {
        #region Interface 'IValueConverter' im

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Only an ItemInstance array is accepted. Lists and other collections leave the target
            // unchanged.
            var array = value as ItemInstance[];
            if ( array == null )
                return Binding.DoNothing;
            // A new collection is built on every call, and an empty array gives an empty one.
            ObservableCollection<DataGridColumn> list = new ObservableCollection<DataGridColumn>();
            foreach ( var item in array )
            {
               var result = new DataGridTextColumn();

                // Only null versus non-null matters here; the parameter's value itself is never
                // read.
                if ( parameter == null )
                {
                    result.Width = new DataGridLength( 1, DataGridLengthUnitType.Star );
                    result.Header = item;
                }
                else
                {
                    // Using bindings instead of copied values lets the column follow the item's
                    // Properties entries, as far as those raise change notifications.
                    Binding bLen = new Binding( "Properties[Width]" ) { Source = item, Converter = new StringToLengthConverter() };
                    BindingOperations.SetBinding( result, DataGridTextColumn.WidthProperty, bLen );

                    Binding bHeader = new Binding( "Properties[Header]" ) { Source = item };
                    BindingOperations.SetBinding( result, DataGridTextColumn.HeaderProperty, bHeader );

                    // The WPF BooleanToVisibilityConverter maps true to Visible and anything else
                    // to Collapsed, so the Visibility entry is expected to hold a bool.
                    Binding bVisibility = new Binding( "Properties[Visibility]" ) { Source = item, Converter = new BooleanToVisibilityConverter() };
                    BindingOperations.SetBinding( result, DataGridTextColumn.VisibilityProperty, bVisibility );
                }

                list.Add( result );
            }
            return list;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /// <summary>
    /// Parses width text into a DataGridLength. Null and any text it cannot read fall back to one
    /// star.
    /// </summary>
    public class StringToLengthConverter : IValueConverter
    {
        #region Interface 'IValueConverter' im
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {

            if ( value == null )
                return new DataGridLength( 1, DataGridLengthUnitType.Star );
            string str = value.ToString();

            if ( str == "*" )
                return new DataGridLength( 1, DataGridLengthUnitType.Star );
            // A number with a star gives that many stars: "2*" gives 2 stars. "2.5*" fails the int
            // parse and also the double parse below, so it ends as one star.
            if ( str.Contains( '*' ) )
            {
                if ( int.TryParse( str.Replace( "*", "" ), out int count ) )
                    return new DataGridLength( count, DataGridLengthUnitType.Star );
            }
            // "Auto" is matched in any letter case.
            if ( str.ToUpper() == "AUTO" )
            {
                return new DataGridLength( 1, DataGridLengthUnitType.Auto );
            }

            // A plain number means pixels, parsed with the current thread culture rather than the
            // culture argument. For example, "120" gives 120 pixels.
            if ( double.TryParse( str, out double rezult ) )
            {
                return new DataGridLength( rezult, DataGridLengthUnitType.Pixel );
            }

            return new DataGridLength( 1, DataGridLengthUnitType.Star );
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
