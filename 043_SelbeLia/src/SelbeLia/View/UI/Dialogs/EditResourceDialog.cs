using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;

namespace SelbeLia.View.UI.Dialogs
{
    /// <summary>
    /// Содержимое окна редактирования ресурса из DataContext: загрузка содержимого из файла. Сохранение закрывает
    /// окно с DialogResult true, отмена - с false (изменения откатываются).
    /// </summary>
    public class EditResourceDialog : UserControl
    {
        public static readonly RoutedCommand LoadCommand = new RoutedCommand("Load", typeof(EditResourceDialog));
        public static readonly RoutedCommand SaveCommand = new RoutedCommand("Save", typeof(EditResourceDialog));
        public static readonly RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(EditResourceDialog));

        static EditResourceDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditResourceDialog), new FrameworkPropertyMetadata(typeof(EditResourceDialog)));
        }

        public EditResourceDialog()
        {
            CommandBindings.Add(new CommandBinding(LoadCommand, (s, e) => Load()));
            CommandBindings.Add(new CommandBinding(SaveCommand, (s, e) => Close(true)));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => Close(false)));
        }

        private void Load()
        {
            var item = DataContext as ItemInstance;
            if (item == null)
                return;
            var dialog = new Microsoft.Win32.OpenFileDialog();
            if (dialog.ShowDialog(Window.GetWindow(this)) == true)
                item.SetProperty(ResourceService.DefaultResourceProperty, File.ReadAllBytes(dialog.FileName));
        }

        private void Close(bool result)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.DialogResult = result;
        }
    }
}
