/*
 * Text box that writes its text to the bound source when Enter is pressed, when it is about to
 * lose keyboard focus, or when the mouse leaves if ApplyOnMouseLeave is set. Keys other than Enter
 * and Escape set the changed flag. ApplyValue writes the source only when that flag is set and the
 * binding's current source value differs from the text. Enter also runs the command of a button or
 * menu item held in Tag, and Escape reloads the text from the source.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Текстовый контейнер с обработкой событий нажатиях клавиш и применения введенный данных.
    /// </summary>
    public class ApplyTextBox : TextBox
    {
        public static DependencyProperty ApplyOnMouseLeaveProperty = DependencyProperty.Register
            ("ApplyOnMouseLeave", typeof(bool), typeof(ApplyTextBox));

        public bool ApplyOnMouseLeave
        {
            get { return (bool)GetValue(ApplyOnMouseLeaveProperty); }
            set { SetValue(ApplyOnMouseLeaveProperty, value); }
        }

        /// <summary>
        /// Признак того, что данные в контроле изменились.
        /// </summary>
        private bool changed;

        /// <summary>
        /// Метод вызывается всякий раз, когда указатель мыши выходит за пределы данного элемента.
        /// </summary>
        /// <param name="e">Данные о событии мыши.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // The event is marked handled when a value was written, but the base handler still
            // runs.
            if (this.ApplyOnMouseLeave)
                if(ApplyValue())
                    e.Handled = true;

            base.OnMouseLeave(e);
        }

        private bool ApplyValue()
        {
            if (this.changed)
            {
                var exp = this.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    // Reads the source's current value by evaluating the same binding separately,
                    // so it can be compared with the typed text.
                    var value = BindingEvaluator.Calc(exp.ParentBinding, null);
                    // Writes only when the text differs: a null source with non-null text, or a
                    // different ToString(). For example, source 5 and text "5" compare equal, so
                    // nothing is written and false is returned.
                    if (value == null && this.Text != null || value != null && value.ToString() != this.Text)
                    {
                        exp.UpdateSource();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Покидающие принудительные события клавиатуры.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Enter applies the value first, so a command in Tag runs after the source holds the
            // typed text.
            if (e.Key == Key.Return)
            {
                if (this.ApplyValue())
                    e.Handled = true;

                // Tag may hold a ButtonBase or MenuItem whose command runs on Enter. When
                // CommandTarget is set, the command is cast to RoutedCommand and executed against
                // that target.
                var commandButton = this.Tag as ButtonBase;
                if (commandButton != null && commandButton.Command != null)
                {
                    if (commandButton.CommandTarget != null)
                        ((RoutedCommand)commandButton.Command).Execute(commandButton.CommandParameter, commandButton.CommandTarget);
                    else
                        commandButton.Command.Execute(commandButton.CommandParameter);
                    e.Handled = true;
                }

                //отправка контекстной команды По Enter при редактировании условий. UI-3232
                var menuItem = this.Tag as MenuItem;
                if (menuItem != null && menuItem.Command != null)
                {
                    if (menuItem.CommandTarget != null)
                        ((RoutedCommand)menuItem.Command).Execute(menuItem.CommandParameter, menuItem.CommandTarget);
                    else
                        menuItem.Command.Execute(menuItem.CommandParameter);
                    e.Handled = true;
                }
            }
            else
                if (e.Key == Key.Escape)
                {
                    // Escape drops the edit by reloading the text from the source. The key is
                    // marked handled even when there is no binding.
                    var exp = this.GetBindingExpression(TextBox.TextProperty);
                    if( exp != null)
                    {
                        exp.UpdateTarget();
                        e.Handled = true;
                    }
                    e.Handled = true;
                }
                else
                    this.changed = true;
        }

        /// <summary>
        /// Покидающие принудительные события, когда клавиатура больше не конечный пункт назначения.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);
            // Applying in the preview phase updates the source before focus moves elsewhere.
            ApplyValue();
        }
    }
}
