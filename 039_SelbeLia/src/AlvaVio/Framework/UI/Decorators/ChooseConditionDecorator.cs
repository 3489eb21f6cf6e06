/*
 * A WPF control with no members of its own; its static constructor re-keys the default style to
 * this type, so a matching theme style provides its look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Decorators
{
    public class ChooseConditionDecorator : Control
    {
        static ChooseConditionDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChooseConditionDecorator), new FrameworkPropertyMetadata(typeof(ChooseConditionDecorator)));
        }
    }
}
