/*
 * A WPF control whose static constructor keys its default style to this type, so its template
 * comes from a theme style for this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Decorators
{
    public class ChooseInputDecorator : Control
    {
        static ChooseInputDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChooseInputDecorator), new FrameworkPropertyMetadata(typeof(ChooseInputDecorator)));
        }
        /// <summary>
        /// These three overrides only forward to the base handlers, so mouse input behaves exactly
        /// as in Control.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
        }

    }
}
