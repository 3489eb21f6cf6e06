/*
 * Tells whether an item instance is the last or the first among its siblings, depending on whether
 * the converter parameter is "Last" or "First". Only the first bound value is read; any further
 * values only serve to trigger reevaluation.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class TrueConverter : IMultiValueConverter
    {
        #region Interface 'IMultiValueConverter' im

        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // A missing parameter, or any text other than "Last" or "First", leaves the target
            // unchanged.
            if ( parameter == null ) return Binding.DoNothing;

            if ( parameter.ToString() == "Last" )
            {
                var ii = values[0] as ItemInstance;
                if ( ii == null ) return Binding.DoNothing;

                var i = ii.SiblingIndex;
                if ( ii.Parent == null ) return Binding.DoNothing;
                // An item is last when its sibling index plus one equals the parent's
                // OrderedChilds count. For example, index 2 with 3 children gives true. An item
                // without a parent gives DoNothing.
                if ( ii.Parent.OrderedChilds.Count == i + 1 ) return true;
                return false;
            }
            else if ( parameter.ToString() == "First" )
            {
                var ii = values[0] as ItemInstance;
                if ( ii == null ) return Binding.DoNothing;

                var i = ii.SiblingIndex;
                // "First" needs no parent; only a zero sibling index counts.
                if ( i == 0 ) return true;
                return false;
            }
            return Binding.DoNothing;

        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
