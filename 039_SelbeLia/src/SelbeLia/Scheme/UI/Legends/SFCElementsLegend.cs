/*
 * A legend control that keys its default style to its own type and has no other code.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class SFCElementsLegend : Control
    {
        static SFCElementsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SFCElementsLegend), 
                new FrameworkPropertyMetadata(typeof(SFCElementsLegend)));
        }
    }
}
