using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Extensions;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Главное окно редактора проекта: держит открытый проект (Project), который показывает
    /// вложенный редактор проекта; CloseProject закрывает его. Шаблон окна (Themes/Generic.xaml) ставит
    /// над редактором панели кнопок; команды New, Open, Save и Close окна создают, открывают, сохраняют
    /// и закрывают проект (ProjectHelper).
    /// </summary>
    public class ProjectEditorWindow : Window
    {
        static ProjectEditorWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectEditorWindow), new FrameworkPropertyMetadata(typeof(ProjectEditorWindow)));
        }

        public ProjectEditorWindow()
        {
            // Редактор проекта в ContentControl (его там ищет UIService.ActivateLegendPanel), привязанный к Project окна
            var editor = new ProjectEditorControl();
            editor.SetBinding(ProjectEditorControl.ProjectProperty, new Binding("Project") { Source = this });
            Content = new ContentControl { Content = editor };

            CommandBindings.Add(new CommandBinding(ApplicationCommands.New, (s, e) => ProjectHelper.CreateNewProject(this, false)));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, (s, e) => ProjectHelper.OpenProject(this)));
            // Параметр "Save" (или без параметра) сохраняет молча, иной ("SaveAs") - через диалог сохранения
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, (s, e) => ProjectHelper.SaveProject(e.Parameter, this, Project), ProjectCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed, ProjectCommand_CanExecute));
            Closing += ProjectEditorWindow_Closing;
        }

        private void ProjectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project != null;
        }

        /// <summary>
        /// С параметром - документом (кнопка его вкладки) закрывает документ, иначе - проект, спросив о сохранении
        /// </summary>
        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var document = e.Parameter as VisualInstance;
            if (document != null)
            {
                ((ProjectEditorControl)((ContentControl)Content).Content).HostService?.CloseDocument(document);
            }
            else if (ProjectHelper.SaveOnClose(this))
            {
                CloseProject();
            }
        }

        /// <summary>
        /// Отказ от сохранения (Отмена) оставляет окно открытым; при закрытии сохраняются настройки пользователя
        /// (последние проекты)
        /// </summary>
        private void ProjectEditorWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !ProjectHelper.SaveOnClose(this);
            if (!e.Cancel)
            {
                ProjectHelper.SaveProjectEditorUserSettings(AppStatic.Instance.UserSettingsFolder);
            }
        }

        /// <summary>
        /// Панель отладки (028, часть над этой): шаблон окна ставит её рядом с остальными; тип берется по имени,
        /// без сборки контроллеров - null
        /// </summary>
        public Control DebugToolbar { get; } = (Control)Type.GetType("SelbeLia.Controllers.RT.UI.Toolbars.DebugToolbar, SelbeLia.Controllers.RT.UI")
            ?.GetConstructor(Type.EmptyTypes)?.Invoke(null);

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
