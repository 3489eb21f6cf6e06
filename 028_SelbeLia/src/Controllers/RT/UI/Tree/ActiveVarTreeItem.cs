/*
 * Declares a VarTreeItem subtype that overrides the default style key again, so it gets its own
 * template.
 */
using System.Windows;

namespace SelbeLia.Controllers.RT.UI.Tree
{
    public class ActiveVarTreeItem : VarTreeItem
    {
        static ActiveVarTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActiveVarTreeItem), new FrameworkPropertyMetadata(typeof(ActiveVarTreeItem)));
        }
    }
}
