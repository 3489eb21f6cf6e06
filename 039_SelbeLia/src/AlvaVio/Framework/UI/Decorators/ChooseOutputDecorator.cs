/*
 * A WPF control with no members of its own; its static constructor keys the default style to this
 * type, so its template comes from a matching theme style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Decorators
{
    public class ChooseOutputDecorator : Control
    {
        static ChooseOutputDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChooseOutputDecorator), new FrameworkPropertyMetadata(typeof(ChooseOutputDecorator)));
        }
    }
}
