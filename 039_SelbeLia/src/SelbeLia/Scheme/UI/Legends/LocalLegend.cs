/*
 * A legend control whose default style key is set to its own type in the static constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class LocalLegend : Control
    {
        static LocalLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LocalLegend),
                new FrameworkPropertyMetadata(typeof(LocalLegend)));
        }
    }
}
