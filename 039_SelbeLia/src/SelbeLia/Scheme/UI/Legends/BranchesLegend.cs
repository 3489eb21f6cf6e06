/*
 * A legend control that overrides its default style key so that a theme style for this type
 * supplies its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class BranchesLegend : Control
    {
        static BranchesLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BranchesLegend),
                new FrameworkPropertyMetadata(typeof(BranchesLegend)));
        }
    }
}
