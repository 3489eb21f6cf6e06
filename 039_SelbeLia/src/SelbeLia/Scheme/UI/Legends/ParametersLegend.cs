/*
 * A legend control whose single static override makes its default template come from a style for
 * this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class ParametersLegend : Control
    {
        static ParametersLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ParametersLegend),
                new FrameworkPropertyMetadata(typeof(ParametersLegend)));
        }
    }
}
