using System.Windows.Input;

namespace AlvaVio.Framework.UI.Commands
{
    /// <summary>
    /// Команды диалогов проекта
    /// </summary>
    public static class ProjectCommands
    {
        /// <summary>
        /// Удалить проект
        /// </summary>
        public static readonly RoutedUICommand DeleteProject = new RoutedUICommand("Удалить проект", "DeleteProject", typeof(ProjectCommands));
    }
}
