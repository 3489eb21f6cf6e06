using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Простейший UI элемент редактора
    /// </summary>
    public class BaseEditor : Control
    {

        /// <summary>
        /// Создать новый экземпляр класса.
        /// </summary>
        public BaseEditor()
        {
            // The wait cursor stays on until the first Loaded event, when BaseEditor_Loaded puts
            // the default cursor back.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Loaded += BaseEditor_Loaded;
            PreviewMouseDown += BaseEditor_PreviewMouseDown;
            PreviewMouseMove += BaseEditor_PreviewMouseMove;
            MouseRightButtonUp += BaseEditor_MouseRightButtonUp;
            MouseLeftButtonUp += BaseEditor_MouseLeftButtonUp;
            KeyDown += BaseEditor_KeyDown;
            KeyUp += BaseEditor_KeyUp;
        }
        /// <summary>
        /// DataContext must be a VisualInstance. Any other object makes the cast throw, and a null
        /// one makes the GetService call throw. Every input handler below goes through this
        /// property.
        /// </summary>
        private ItemSelectionService ItemSelectionService
        {
            get
            {
                return ((VisualInstance)DataContext).GetService<ItemSelectionService>();
            }
        }
        #region Обработка событий мыши

        /// <summary>
        /// Реакция на отпускание кнопки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEditor_KeyUp(object sender, KeyEventArgs e)
        {
            ItemSelectionService.OnKeyUp(sender, e);
        }
        /// <summary>
        /// Реакция на нажатие кнопки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEditor_KeyDown(object sender, KeyEventArgs e)
        {
            ItemSelectionService.OnKeyDown(sender, e);
        }

        /// <summary>
        /// Реакция на отпускание левой кнопки мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEditor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ItemSelectionService.OnMouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// Реакция на отпускание правой кнопки мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEditor_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ItemSelectionService.OnMouseRightButtonUp(sender, e);
        }

        /// <summary>
        /// Реакция на передвижение мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEditor_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ItemSelectionService.OnPreviewMouseMove(sender, e);
        }
        /// <summary>
        /// Preview events tunnel, so the selection service sees mouse presses and moves before
        /// child elements inside the editor can handle them.
        /// </summary>
        private void BaseEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ItemSelectionService.OnPreviewMouseDown(sender, e);
        }
        #endregion
        private void BaseEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes at once, so a later Loaded, for example after the editor is
            // moved in the tree, does not reset the cursor again.
            Loaded -= BaseEditor_Loaded;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }
}
