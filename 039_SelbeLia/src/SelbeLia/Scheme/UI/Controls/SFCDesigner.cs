/*
 * Items control built on AsyncItemsControl with no members of its own. Its template and layout
 * come from the default style keyed to SFCDesigner.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Controls.AsyncControls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class SFCDesigner : AsyncItemsControl
    {
        static SFCDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SFCDesigner), new FrameworkPropertyMetadata(typeof(SFCDesigner)));
        }
    }
}
