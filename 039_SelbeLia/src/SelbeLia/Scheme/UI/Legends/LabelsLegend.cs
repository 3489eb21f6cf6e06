/*
 * A legend control with no members beyond a static default style key override for itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class LabelsLegend : Control
    {
        static LabelsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LabelsLegend),
                new FrameworkPropertyMetadata(typeof(LabelsLegend)));
        }
    }
}
