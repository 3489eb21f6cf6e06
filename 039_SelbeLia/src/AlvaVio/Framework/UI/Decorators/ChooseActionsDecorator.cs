/*
 * A WPF control with no members of its own; its static constructor keys the default style to this
 * type, so a theme style for this type supplies its template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Decorators
{
    public class ChooseActionsDecorator : Control
    {
        static ChooseActionsDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChooseActionsDecorator), new FrameworkPropertyMetadata(typeof(ChooseActionsDecorator)));
        }
    }
}
