/*
 * LabelsDesigner is an AsyncItemsControl that adds nothing except making its default style the one
 * keyed by its own type.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class LabelsDesigner : AsyncItemsControl
    {
        static LabelsDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelsDesigner), new FrameworkPropertyMetadata(typeof(LabelsDesigner)));
        }
    }
}
