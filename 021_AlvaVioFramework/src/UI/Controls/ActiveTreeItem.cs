/*
 * Tree item that makes WPF look up its default style under its own type.
 */
using System.Windows;
namespace AlvaVio.Framework.UI.Controls
{
    public class ActiveTreeItem : CommonTreeItem
    {
        static ActiveTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActiveTreeItem), new FrameworkPropertyMetadata(typeof(ActiveTreeItem)));
        }
    }
}
