/*
 * A legend control that overrides default style metadata so WPF applies a style keyed to this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class LDElementsLegend : Control
    {
        static LDElementsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LDElementsLegend),
                new FrameworkPropertyMetadata(typeof(LDElementsLegend)));
        }
    }
}
