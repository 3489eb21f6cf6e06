/*
 * Declares a CommonTreeItem subtype whose static constructor makes WPF apply the style keyed by
 * ArrayTreeItem.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Controllers.RT.UI.Tree
{
    public class ArrayTreeItem : CommonTreeItem
    {
        static ArrayTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ArrayTreeItem), new FrameworkPropertyMetadata(typeof(ArrayTreeItem)));
        }
    }
}
