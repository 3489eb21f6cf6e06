/*
 * Creates a visual instance for the item in the second bound value, reusing the visual type name
 * of the visual instance in the first value. Creation is delegated to
 * VisualInstanceStaticHelper.GetVisualInstance with no framework element. This class passes true
 * as the fourth argument, where ReplaceVisualInstanceConverter2 passes false.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Extensions;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class ReplaceVisualInstanceConverter : IMultiValueConverter
    {
        #region Interface 'IMultiValueConverter' im

        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // At least two values are needed, since fewer throw on indexing. Values of the wrong
            // type leave the target unchanged.
            var vi = values[0] as VisualInstance;
            if ( vi == null ) return Binding.DoNothing;

            var item = values[1] as ItemInstance;
            if ( item == null ) return Binding.DoNothing;

            // Only the type name of the existing visual is carried over to the new instance.
            var replace = vi.VisualType.TypeName;
            var result = VisualInstanceStaticHelper.GetVisualInstance( (FrameworkElement)null, item, replace, true, "", null, true );
            return result;

        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
