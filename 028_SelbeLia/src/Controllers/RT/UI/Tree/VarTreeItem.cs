/*
 * Declares a CommonTreeItem subtype keyed to its own default style; ActiveVarTreeItem derives from
 * it.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Controllers.RT.UI.Tree
{
    public class VarTreeItem : CommonTreeItem
    {
        static VarTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VarTreeItem), new FrameworkPropertyMetadata(typeof(VarTreeItem)));
        }
    }
}
