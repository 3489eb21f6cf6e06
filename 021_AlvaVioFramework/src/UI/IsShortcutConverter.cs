/*
 * Decides whether a shortcut marker is shown for an item. It reuses
 * LinksVisibilityConverter.HasLink with the '~'-separated link type names in the converter
 * parameter. It also shows the marker for items of two fixed type names even when no matching link
 * exists. A missing parameter, a first value that is not a LinkInstance sequence, or a second
 * value that is not an ItemInstance collapses the element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows;
namespace AlvaVio.Framework.UI
{
    public class IsShortcutConverter:IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
                object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
                return Visibility.Collapsed;
            // The values array must hold at least two entries; indexing past its end throws
            // instead of collapsing.
            var val = values[0] as IEnumerable<LinkInstance>;
            if (val == null)
                return Visibility.Collapsed;
            var inst = values[1] as ItemInstance;
            if (inst == null)
                return Visibility.Collapsed;

            bool visibility = LinksVisibilityConverter.HasLink(val, inst, parameter);
            if (!visibility)
            {
                // The type names are compared by exact, case-sensitive equality, and either match
                // forces Visible.
                string typeName = inst.ItemType.TypeName;
                if (typeName == "SelbeLia.View.ViewDeclarationInObjectInstance")
                {
                    visibility = true;
                }
                if (typeName == "SelbeLia.Program.ProgramInObjectInstance")
                {
                    visibility = true;
                }
            }



            return visibility ? Visibility.Visible : Visibility.Collapsed;

        }

        #endregion
        #region IMultiValueConverter Members

        public object[] ConvertBack(object value, Type[] targetTypes,
                object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only, so writing back from the target throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
