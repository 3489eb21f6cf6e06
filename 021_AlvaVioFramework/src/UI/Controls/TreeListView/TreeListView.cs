using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    /// <summary>
    /// Costs level in this row on top of tree
    /// </summary>
    /// <remarks>int as input, Thickness as output</remarks>
    public class LevelListNodeConverter : IValueConverter
    {
        /// <summary>
        /// Each tree level indents by 19 units, so level 3 gives a left margin of 57.
        /// </summary>
        private const double IndentSize = 19;
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            try
            {
                return new Thickness((int)o * IndentSize, 0, 0, 0);
            }
            catch (Exception e)
            {
                AlvaVio.Library.TimedTrace.WriteException(e);
                // A value that is not a boxed int makes the cast throw. The error is traced and
                // the target keeps its current value.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    };

    /// <summary>
    /// define canExpand states for TreeNode
    /// </summary>
    /// <remarks>當且僅當標記為 true 時，啟用 Expander。</remarks>
    /// <remarks>bool as input, Visibility as output</remarks>
    public class CanExpandListNodeConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter,
            CultureInfo culture)
        {
            // A non-bool value, including null, hides the arrow. Hidden still reserves its space,
            // unlike Collapsed.
            if (!(o is bool)) return Visibility.Hidden;
            return (bool)o ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object o, Type type, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
