/*
 * Declares a tree item control deriving from CommonTreeItem that picks up the default style keyed
 * by its own type.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Controllers.RT.UI.Tree
{
    public class ControllerTreeItem : CommonTreeItem
    {
        static ControllerTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControllerTreeItem), new FrameworkPropertyMetadata(typeof(ControllerTreeItem)));
        }
    }
}
