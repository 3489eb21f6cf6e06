/*
 * Turns a ListViewItem into the text of its zero-based position in the ListView that owns it, for
 * row numbering in bindings; an item with no owning ListView leaves the target unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI
{
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws InvalidCastException when the bound value is not a ListViewItem.
            var p = (ListViewItem)value;
            var lstv = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(p) as ListView;
            if (lstv == null)
                return Binding.DoNothing;
            // IndexFromContainer returns -1 when the generator does not know the container, which
            // shows as "-1".
            return lstv.ItemContainerGenerator.IndexFromContainer(p).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
