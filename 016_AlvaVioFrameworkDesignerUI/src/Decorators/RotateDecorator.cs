namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    ///графический атрибут вращения
    /// </summary>
    public class RotateDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.RotateDecorator"/>
        /// </summary>
        static RotateDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RotateDecorator),
                new FrameworkPropertyMetadata(typeof(RotateDecorator)));
        }
    }
}
