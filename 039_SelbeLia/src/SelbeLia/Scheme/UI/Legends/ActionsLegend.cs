/*
 * A legend control whose only code makes WPF look up its default style by this exact type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class ActionsLegend : Control
    {
        static ActionsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ActionsLegend),
                new FrameworkPropertyMetadata(typeof(ActionsLegend)));
        }
    }
}
