/*
 * A legend control that relies on a theme style keyed to this type for all of its visuals.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class PaletteLegend : Control
    {
        static PaletteLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PaletteLegend),
                new FrameworkPropertyMetadata(typeof(PaletteLegend)));
        }
    }
}
