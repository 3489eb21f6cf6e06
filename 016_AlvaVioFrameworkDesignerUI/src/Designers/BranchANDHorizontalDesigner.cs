/*
 * Items control with no logic of its own; the static constructor makes WPF look up its default
 * theme style by this type.
 */
namespace AlvaVio.Framework.Designer.UI.Designers
{
    using System.Windows;
    using AlvaVio.Framework.UI.Controls.AsyncControls;

    public class BranchANDHorizontalDesigner : AsyncItemsControl
    {
        static BranchANDHorizontalDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BranchANDHorizontalDesigner), new FrameworkPropertyMetadata(typeof(BranchANDHorizontalDesigner)));
        }
        public BranchANDHorizontalDesigner()
        {

        }
       
    }
}
