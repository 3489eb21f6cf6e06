using System.Windows.Input;

namespace AlvaVio.Framework.UI.Commands
{
    /// <summary>
    /// Команды редактора (привязываются сервисом представления команд редактора)
    /// </summary>
    public static class EditorCommands
    {
        /// <summary>
        /// Выполнить команду над выделенными элементами
        /// </summary>
        public static readonly RoutedUICommand ExecSelectedCommand = new RoutedUICommand("Выполнить команду над выделенными элементами", "ExecSelectedCommand", typeof(EditorCommands));

        /// <summary>
        /// Выполнить команду сервиса
        /// </summary>
        public static readonly RoutedUICommand ExecServiceCommand = new RoutedUICommand("Выполнить команду сервиса", "ExecServiceCommand", typeof(EditorCommands));

        /// <summary>
        /// Увеличить масштаб
        /// </summary>
        public static readonly RoutedUICommand ScaleMoreCommand = new RoutedUICommand("Увеличить масштаб", "ScaleMoreCommand", typeof(EditorCommands));

        /// <summary>
        /// Уменьшить масштаб
        /// </summary>
        public static readonly RoutedUICommand ScaleLessCommand = new RoutedUICommand("Уменьшить масштаб", "ScaleLessCommand", typeof(EditorCommands));

        /// <summary>
        /// Показать все
        /// </summary>
        public static readonly RoutedUICommand ScaleAllCommand = new RoutedUICommand("Показать все", "ScaleAllCommand", typeof(EditorCommands));

        /// <summary>
        /// Масштаб 100%
        /// </summary>
        public static readonly RoutedUICommand Scale100Command = new RoutedUICommand("Масштаб 100%", "Scale100Command", typeof(EditorCommands));

        /// <summary>
        /// Открыть документ
        /// </summary>
        public static readonly RoutedUICommand OpenDocCommand = new RoutedUICommand("Открыть документ", "OpenDocCommand", typeof(EditorCommands));

        /// <summary>
        /// Добавить документ
        /// </summary>
        public static readonly RoutedUICommand AddDocCommand = new RoutedUICommand("Добавить документ", "AddDocCommand", typeof(EditorCommands));

        /// <summary>
        /// Удалить документ
        /// </summary>
        public static readonly RoutedUICommand DeleteDocCommand = new RoutedUICommand("Удалить документ", "DeleteDocCommand", typeof(EditorCommands));

        /// <summary>
        /// Перейти к документу
        /// </summary>
        public static readonly RoutedUICommand GotoDocCommand = new RoutedUICommand("Перейти к документу", "GotoDocCommand", typeof(EditorCommands));

        /// <summary>
        /// Дублировать
        /// </summary>
        public static readonly RoutedUICommand DublicateCommand = new RoutedUICommand("Дублировать", "DublicateCommand", typeof(EditorCommands));

        /// <summary>
        /// Переименовать
        /// </summary>
        public static readonly RoutedUICommand RenameCommand = new RoutedUICommand("Переименовать", "RenameCommand", typeof(EditorCommands));

        /// <summary>
        /// Сбросить выделение
        /// </summary>
        public static readonly RoutedUICommand ResetSelectionCommand = new RoutedUICommand("Сбросить выделение", "ResetSelectionCommand", typeof(EditorCommands));

        /// <summary>
        /// Предыдущее выделение
        /// </summary>
        public static readonly RoutedUICommand PrevSelectionCommand = new RoutedUICommand("Предыдущее выделение", "PrevSelectionCommand", typeof(EditorCommands));

        /// <summary>
        /// Следующее выделение
        /// </summary>
        public static readonly RoutedUICommand NextSelectionCommand = new RoutedUICommand("Следующее выделение", "NextSelectionCommand", typeof(EditorCommands));

        /// <summary>
        /// Найти
        /// </summary>
        public static readonly RoutedUICommand FindCommand = new RoutedUICommand("Найти", "FindCommand", typeof(EditorCommands));

        /// <summary>
        /// Найти назад
        /// </summary>
        public static readonly RoutedUICommand FindReverseCommand = new RoutedUICommand("Найти назад", "FindReverseCommand", typeof(EditorCommands));

        /// <summary>
        /// Найти все
        /// </summary>
        public static readonly RoutedUICommand FindAllCommand = new RoutedUICommand("Найти все", "FindAllCommand", typeof(EditorCommands));

        /// <summary>
        /// Открыть окно наблюдения
        /// </summary>
        public static readonly RoutedUICommand OpenWatchesCommand = new RoutedUICommand("Открыть окно наблюдения", "OpenWatchesCommand", typeof(EditorCommands));
    }
}
