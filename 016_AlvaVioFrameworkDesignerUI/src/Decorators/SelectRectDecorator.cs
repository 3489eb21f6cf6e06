namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для выделения элемента
    /// </summary>
    public class SelectRectDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.SelectRectDecorator"/>
        /// </summary>
        static SelectRectDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectRectDecorator),
                new FrameworkPropertyMetadata(typeof(SelectRectDecorator)));
        }
    }
}
