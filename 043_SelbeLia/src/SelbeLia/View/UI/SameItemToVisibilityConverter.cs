using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelbeLia.View.UI
{
    /// <summary>
    /// Visible when both values are the same object, such as an element's item and the line whose points the line
    /// editor edits (LineEditorService.EditedLine); otherwise, or when the first is null, Collapsed.
    /// </summary>
    public class SameItemToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length == 2 && values[0] != null && values[0] == values[1] ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
