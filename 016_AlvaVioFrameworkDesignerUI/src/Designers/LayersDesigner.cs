namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.Windows;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.LayersWrapper"/> 
    /// </summary>
    public class LayersDesigner : AsyncItemsControl
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.LayersDesigner"/>
        /// </summary>
        static LayersDesigner()
        {
            // Makes WPF apply the theme style keyed by this type and not the AsyncItemsControl
            // default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LayersDesigner),
                new FrameworkPropertyMetadata(typeof(LayersDesigner)));
        }
    }
}
