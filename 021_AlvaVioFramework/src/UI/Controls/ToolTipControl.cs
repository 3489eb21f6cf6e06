/*
 * Shows its ToolTip while the pointer is over the control, opening it on mouse enter and closing
 * it on mouse leave.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Controls
{
    public class ToolTipControl : ContentControl
    {
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // A null ToolTip is skipped; any other value must be a ToolTip instance, because it is
            // cast and has its template applied before it is opened.
            if (ToolTip == null)
                return;

            ((ToolTip)ToolTip).ApplyTemplate();
            ((ToolTip)ToolTip).IsOpen = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (ToolTip == null)
                return;

            ((ToolTip)ToolTip).IsOpen = false;
        }
    }
}
