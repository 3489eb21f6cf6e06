using System.Windows.Input;

namespace AlvaVio.Framework.UI.Commands
{
    /// <summary>
    /// Команды выбора папок в диалогах проекта
    /// </summary>
    public static class FileCommands
    {
        /// <summary>
        /// Выбрать папку
        /// </summary>
        public static readonly RoutedUICommand SelectFolder = new RoutedUICommand("Выбрать папку", "SelectFolder", typeof(FileCommands));

        /// <summary>
        /// Сделать папку папкой по умолчанию
        /// </summary>
        public static readonly RoutedUICommand SetFolderAsDefaultFolder = new RoutedUICommand("Сделать папку папкой по умолчанию", "SetFolderAsDefaultFolder", typeof(FileCommands));

        /// <summary>
        /// Папка по умолчанию
        /// </summary>
        public static readonly RoutedUICommand SetDefaultFolder = new RoutedUICommand("Папка по умолчанию", "SetDefaultFolder", typeof(FileCommands));
    }
}
