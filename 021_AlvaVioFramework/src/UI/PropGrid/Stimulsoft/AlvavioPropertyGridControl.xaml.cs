/*
 * A value-editor control that sets its Tag to "Loaded" whenever the mouse enters, or on keyboard
 * focus if Tag is still null or empty.
 */
using System.Drawing.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.PropGrid.Stimulsoft
{
    public class AlvavioPropertyGridValueControl : Control
    {
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            Tag = "Loaded";
            base.OnMouseEnter(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (Tag == null || Tag.ToString() == "")
            {
                Tag = "Loaded";
            }

            base.OnGotKeyboardFocus(e);
        }

        /// <summary>
        /// Overrides without calling the base, so the base class's mouse-leave handling is skipped.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
        }
    }
}
