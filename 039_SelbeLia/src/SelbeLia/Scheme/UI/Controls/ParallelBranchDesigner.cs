/*
 * ParallelBranchDesigner is an AsyncItemsControl with no members beyond a static constructor that
 * points WPF's default style lookup at its own type.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ParallelBranchDesigner : AsyncItemsControl
    {
        static ParallelBranchDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParallelBranchDesigner), new FrameworkPropertyMetadata(typeof(ParallelBranchDesigner)));
        }
    }
}
