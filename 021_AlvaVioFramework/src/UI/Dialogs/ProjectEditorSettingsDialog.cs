/*
 * Hosts the project editor settings view and lets the user pick a path through the SelectFolder
 * command. The constructor binds the command, and the static executed handler routes it to the
 * instance. The chosen file name is then written back to the shared ProjectEditorSettings
 * instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Dialogs
{
    public class ProjectEditorSettingsDialog : UserControl
    {
        static ProjectEditorSettingsDialog()
        {
            // Sets the default style key to this type, so WPF looks up a theme style keyed by
            // ProjectEditorSettingsDialog rather than by UserControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectEditorSettingsDialog),
                new FrameworkPropertyMetadata(typeof(ProjectEditorSettingsDialog)));
        }

        public ProjectEditorSettingsDialog()
        {
            // Подключаем команды среды разработки
            InitializeProjectCommands();
        }

        /// <summary>
        /// Инициализация команд проекта
        /// </summary>
        public void InitializeProjectCommands()
        {
            CommandBindings.Add(new CommandBinding(FileCommands.SelectFolder,
                SelectFolderCommand_Executed, SelectFolderCommand_CanExecute));
        }

        private static void SelectFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler is static, so the instance is recovered from sender, which for a
            // CommandBinding is the element that holds the binding; any other sender makes this
            // call do nothing.
            var binding = sender as ProjectEditorSettingsDialog;
            binding?.SelectFolderCommand();
        }

        private void SelectFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled unconditionally.
            e.CanExecute = true;
        }

        private void SelectFolderCommand()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog() {
                FileName = ProjectEditorSettings.Instance.PathToBrowser
            };
            // The dialog opens preset to the stored path, and its result is not checked, so
            // whatever FileName holds after closing is stored.
            dialog.ShowDialog();
            ProjectEditorSettings.Instance.PathToBrowser = dialog.FileName; 
        }
    }
}
