/*
 * A legend control with only a static default style key override, so a theme style for this type
 * draws it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class STHeaderLegend : Control
    {
        static STHeaderLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(STHeaderLegend),
                new FrameworkPropertyMetadata(typeof(STHeaderLegend)));
        }
    }
}
