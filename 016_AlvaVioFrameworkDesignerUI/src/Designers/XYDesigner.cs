namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.XYWrapper" /> 
    /// </summary>
    public class XYDesigner : AsyncItemsControl
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.XYDesigner" />
        /// </summary>
        static XYDesigner()
        {
            // Makes WPF apply the theme style keyed by this type and not the AsyncItemsControl
            // default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XYDesigner),
                new FrameworkPropertyMetadata(typeof(XYDesigner)));
        }
    }
}
