namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.VerticalStackWrapper"/> 
    /// </summary>
    public class VerticalStackDesigner : AsyncItemsControl
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.VerticalStackDesigner"/>
        /// </summary>
        static VerticalStackDesigner()
        {
            // Makes WPF take the default style keyed by this type. Otherwise the inherited
            // AsyncItemsControl style applies.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VerticalStackDesigner),
                new FrameworkPropertyMetadata(typeof(VerticalStackDesigner)));
        }
    }
}
