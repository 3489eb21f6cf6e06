namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для выделения элемента
    /// </summary>
    public class HoverBorderDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.HoverBorderDecorator"/>
        /// </summary>
        static HoverBorderDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HoverBorderDecorator),
                new FrameworkPropertyMetadata(typeof(HoverBorderDecorator)));
        }
    }
}
