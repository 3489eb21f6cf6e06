/*
 * Reads a property from the first entry in a visual's ParentsList whose item is of ExecMnemoType.
 * The property path is taken from the converter parameter. A one-time binding on that ancestor is
 * built and evaluated immediately with BindingEvaluator.Calc.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.View.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    public class FindWindowConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            var visual = value as VisualInstance;
            if ( visual == null )
                return Binding.DoNothing;
            IEnumerable<VisualInstance> list = visual.ParentsList;
            // If no parent matches, vi is null and the binding is built with a null source.
            VisualInstance vi = list.FirstOrDefault( c => ( c.ItemInstance.ItemType.Is( ViewTypes.ExecMnemoType ) ) );

            // The parameter must be non-null because ToString is called on it. It is used as a
            // property path, so dotted paths are accepted.
            Binding b = new Binding { Path = new System.Windows.PropertyPath( parameter.ToString() ), Source = vi, Mode = BindingMode.OneTime };
            object val = BindingEvaluator.Calc( b, null );

            // A null result leaves the target unchanged rather than clearing it.
            if ( val == null )
                return Binding.DoNothing;
            return val;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }
}
