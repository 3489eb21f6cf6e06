using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Extensions;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Главное окно редактора проекта: держит открытый проект (Project), который показывает
    /// вложенный редактор проекта; CloseProject закрывает его.
    /// </summary>
    public class ProjectEditorWindow : Window
    {
        public ProjectEditorWindow()
        {
            // Редактор проекта в ContentControl (его там ищет UIService.ActivateLegendPanel), привязанный к Project окна
            var editor = new ProjectEditorControl();
            editor.SetBinding(ProjectEditorControl.ProjectProperty, new Binding("Project") { Source = this });
            editor.SetBinding(ContentControl.ContentProperty, new Binding("Project") { Source = this });
            Content = new ContentControl { Content = editor };
        }

        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ProjectInstance), typeof(ProjectEditorWindow), new PropertyMetadata(null, OnProjectChanged));

        /// <summary>
        /// Контекст редактора - визуальный экземпляр типа редактора из настроек (EditorVisualType) над корнем проекта:
        /// его HostService открывает документы
        /// </summary>
        private static void OnProjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (ProjectEditorControl)((ContentControl)((ProjectEditorWindow)d).Content).Content;
            var project = e.NewValue as ProjectInstance;
            editor.DataContext = project == null ? null : editor.GetVisualInstance(project.RootItem, AppStatic.Instance.Settings.EditorVisualType);
        }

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
