/*
 * Declares a CommonTreeItem subtype with its own default style key, so themes can style it
 * separately.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Controllers.RT.UI.Tree
{
    public class VarRefTreeItem : CommonTreeItem
    {
        static VarRefTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VarRefTreeItem), new FrameworkPropertyMetadata(typeof(VarRefTreeItem)));
        }
    }
}
