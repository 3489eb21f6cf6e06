/*
 * A WPF control with no members of its own; its static constructor keys its default style to this
 * type, so a theme style for it supplies the look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Decorators
{
    public class ChooseStepDecorator : Control
    {
        static ChooseStepDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChooseStepDecorator), new FrameworkPropertyMetadata(typeof(ChooseStepDecorator)));
        }
    }
}
