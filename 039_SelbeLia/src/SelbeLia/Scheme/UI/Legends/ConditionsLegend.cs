/*
 * A legend control whose static constructor redirects its default style lookup to a style for this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class ConditionsLegend : Control
    {
        static ConditionsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ConditionsLegend),
                new FrameworkPropertyMetadata(typeof(ConditionsLegend)));
        }
    }
}
