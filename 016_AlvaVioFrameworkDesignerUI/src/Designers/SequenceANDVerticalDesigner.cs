namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.BranchANDVerticalWrapper" /> 
    /// </summary>
    public class SequenceANDVerticalDesigner : AsyncItemsControl
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.SequenceANDVerticalDesigner" />
        /// </summary>
        static SequenceANDVerticalDesigner()
        {
            // Makes WPF look up the theme style keyed by this type and not the AsyncItemsControl
            // style. Without it, the base template is used.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SequenceANDVerticalDesigner), 
                new FrameworkPropertyMetadata(typeof(SequenceANDVerticalDesigner)));
        }
    }
}
