/*
 * A legend control whose appearance comes entirely from a theme style looked up by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class FullStTextLegend : Control
    {
        static FullStTextLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(FullStTextLegend),
                new FrameworkPropertyMetadata(typeof(FullStTextLegend)));
        }
    }
}
