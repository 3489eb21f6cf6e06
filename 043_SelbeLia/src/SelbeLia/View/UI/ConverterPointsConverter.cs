/*
 * Returns every item of a bound ItemInstance list except the first two, so a binding can show only
 * the later entries.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class ConverterPointsConverter : IValueConverter
    {
        #region Interface 'IValueConverter' im
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            var points = (( value ) as IList<ItemInstance>);
            if ( ( points != null ) )
            {
                // A list with fewer than two items gives no points.
                if ( points.Count < 2 )
                {
                    return Enumerable.Empty<ItemInstance>();
                }
                var first = points[0];
                var sec = points[1];

                // Items are filtered by comparison instead of skipping two positions, so any later
                // entry that compares equal to the first or second item is also left out. The
                // Where result is deferred and is only evaluated when the binding enumerates it.
                IEnumerable<ItemInstance> list = points.Where( c => ( c != first && c != sec ) );
                return list;
            }
            // A value that is not an ItemInstance list, including null, leaves the target
            // unchanged.
            return Binding.DoNothing;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
