/*
 * A lookless control: keying the default style to its own type makes a matching theme style supply
 * its entire template.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class FilterPanel : Control
    {
        static FilterPanel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterPanel), new FrameworkPropertyMetadata(typeof(FilterPanel)));
        }
    }
}
