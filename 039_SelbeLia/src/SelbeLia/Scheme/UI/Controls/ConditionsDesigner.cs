/*
 * Items control for conditions with no members of its own. Its look comes wholly from the default
 * style keyed to its type.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ConditionsDesigner : AsyncItemsControl
    {
        static ConditionsDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ConditionsDesigner), new FrameworkPropertyMetadata(typeof(ConditionsDesigner)));
        }
    }
}
