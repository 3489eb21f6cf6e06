using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Главное окно редактора проекта: держит открытый проект (Project), который показывает
    /// вложенный редактор проекта; CloseProject закрывает его.
    /// </summary>
    public class ProjectEditorWindow : Window
    {
        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ProjectInstance), typeof(ProjectEditorWindow), new PropertyMetadata(null));

        /// <summary>
        /// Открытый в окне проект, или null, если проект не открыт
        /// </summary>
        public ProjectInstance Project
        {
            get { return (ProjectInstance)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        /// <summary>
        /// Закрывает открытый проект: окно остаётся без проекта
        /// </summary>
        public void CloseProject()
        {
            Project = null;
        }
    }
}
