namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для выделения элемента
    /// </summary>
    public class SelectBorderDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.SelectBorderDecorator"/>
        /// </summary>
        static SelectBorderDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectBorderDecorator),
                new FrameworkPropertyMetadata(typeof(SelectBorderDecorator)));
        }
    }
}
