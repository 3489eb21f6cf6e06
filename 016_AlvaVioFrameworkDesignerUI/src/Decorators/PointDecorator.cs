namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для указания мест соединения связей
    /// </summary>
    public class PointDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.PointDecorator" />
        /// </summary>
        static PointDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the plain Control
            // default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PointDecorator),
                new FrameworkPropertyMetadata(typeof(PointDecorator)));
        }
    }
}
