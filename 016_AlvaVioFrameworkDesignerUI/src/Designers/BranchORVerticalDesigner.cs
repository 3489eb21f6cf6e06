/*
 * Items control with no logic of its own; the static constructor keys its default theme style to
 * this type.
 */
namespace AlvaVio.Framework.Designer.UI.Designers
{
    using System.Windows;
    using AlvaVio.Framework.UI.Controls.AsyncControls;

    public class BranchORVerticalDesigner : AsyncItemsControl
    {
        static BranchORVerticalDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BranchORVerticalDesigner), new FrameworkPropertyMetadata(typeof(BranchORVerticalDesigner)));
        }
        public BranchORVerticalDesigner()
        {

        }

    }

}
