/*
 * A lookless control: its static constructor keys the default style to its own type, so a theme
 * style supplies its whole appearance.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class EditNameItem : Control
    {
        static EditNameItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditNameItem), new FrameworkPropertyMetadata(typeof(EditNameItem)));
        }
    }
}
