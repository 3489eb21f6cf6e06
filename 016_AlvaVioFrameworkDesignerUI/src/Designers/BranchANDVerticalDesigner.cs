namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.Windows;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.BranchANDVerticalWrapper" /> 
    /// </summary>
    public class BranchANDVerticalDesigner : AsyncItemsControl
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.BranchANDVerticalDesigner" />
        /// </summary>
        static BranchANDVerticalDesigner()
        {
            // Makes WPF take the default style keyed by this type. Otherwise the inherited
            // AsyncItemsControl style applies.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BranchANDVerticalDesigner),
                new FrameworkPropertyMetadata(typeof(BranchANDVerticalDesigner)));
        }
    }
}
