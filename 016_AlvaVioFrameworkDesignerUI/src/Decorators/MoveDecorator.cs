namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для перемещения элемента
    /// </summary>
    public class MoveDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.MoveDecorator"/>
        /// </summary>
        static MoveDecorator()
        {
            // Makes WPF apply the theme style keyed by this type, not Control's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MoveDecorator),
                new FrameworkPropertyMetadata(typeof(MoveDecorator)));
        }
    }
}
