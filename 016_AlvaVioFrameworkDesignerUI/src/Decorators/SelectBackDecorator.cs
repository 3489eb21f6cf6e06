namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    ///  Графический атрибут для выделения упакованных сущностей
    /// </summary>
    public class SelectBackDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.SelectBackDecorator" />
        /// </summary>
        static SelectBackDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectBackDecorator),
                new FrameworkPropertyMetadata(typeof(SelectBackDecorator)));
        }
    }
}
