using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Framework.SelbeLia.Dialogs
{
    /// <summary>
    /// Содержимое окна настройки фильтра журнала: элемент из DataContext окна правится в шаблоне диалога,
    /// команды сохранения и отмены закрывают окно с результатом true или false (отмена откатывает изменения).
    /// </summary>
    public class EditJournalFilterDialog : UserControl
    {
        public static readonly RoutedCommand SaveCommand = new RoutedCommand("Save", typeof(EditJournalFilterDialog));
        public static readonly RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(EditJournalFilterDialog));

        static EditJournalFilterDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditJournalFilterDialog), new FrameworkPropertyMetadata(typeof(EditJournalFilterDialog)));
        }

        public EditJournalFilterDialog()
        {
            CommandBindings.Add(new CommandBinding(SaveCommand, (s, e) => Close(true)));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => Close(false)));
        }

        private void Close(bool result)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.DialogResult = result;
        }
    }
}
