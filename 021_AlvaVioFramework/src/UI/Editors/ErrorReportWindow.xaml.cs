/*
 * Collects options for an error report, hands them to the project's ErrorReportingService to
 * generate it, and shows where the output went. A single window is reached through Instance, and
 * closing it drops the cached instance so the next access builds a fresh one. On load, the target
 * folder comes from the editor settings, falling back to the service's BaseDir. The Generate
 * button calls the static DoReport, which takes every option as a parameter and so does not depend
 * on the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ErrorReporting;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Логика взаимодействия для ErrorReportWindow.xaml
    /// </summary>
    public partial class ErrorReportWindow
    {
        /// <summary>
        /// Project whose ErrorReportingService supplies the fallback folder and produces the
        /// report; it must be set before the window loads for that fallback to apply.
        /// </summary>
        public ProjectInstance Project { get; set; }

        #region synglton

        /// <summary>
        /// Cached window, reset in ErrorWindow_Closing because a closed WPF window cannot be shown
        /// again.
        /// </summary>
        private static ErrorReportWindow _instance;

        public static ErrorReportWindow Instance
        {
            get { return _instance ?? (_instance = new ErrorReportWindow()); }
        }


        #endregion

        public ErrorReportWindow()
        {
            InitializeComponent();
            Closing += ErrorWindow_Closing;
            Loaded += ErrorReportWindow_Loaded;
            (Content as FrameworkElement).LayoutTransform = AboutWindow.GetTransform();
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Only closing is offered; minimize and maximize are turned off.
            Minimazable = false;
            Maximazable = false;
        }

        private void ErrorReportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var path = ProjectEditorSettings.Instance.ErrorReportsPath;
            // The saved setting wins; the service's BaseDir is used only when no path has been
            // saved and a project is set.
            if (string.IsNullOrEmpty(path) && Project != null)
            {
                var erService = Project.GetService<ErrorReportingService>();
                if (erService != null)
                {
                    path = erService.BaseDir;
                }
            }
            BaseDir.Text = path;
        }

        private static void ErrorWindow_Closing(object sender, CancelEventArgs e)
        {
            _instance = null;
        }

        #region Обработчики событий
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var uis = SystemServices.Instance.GetService<IUIService>();
            // Wraps generation in a one-step long operation. The window closes inside that scope
            // after DoReport returns, whether or not a report was produced.
            using (uis.CreateLongOperation("Генерация отчета об ошибках", 1))
            {
                // This button always passes false for send.
                DoReport(false, Archive.IsChecked.Value, BaseDir.Text, IncludeProject.IsChecked.Value,
                    SolreVel.IsChecked.Value, SaveDumpFull.IsChecked.Value, Project, UserComment.Text,
                    IncludeServiceData.IsChecked.Value);
                Close();
            }
        }

        public static void DoReport(bool send, bool archive, string path, bool includeProject,
            bool includeScreen, bool saveDumpFull, ProjectInstance project, string comment, bool includeServiceData)
        {
            var uis = SystemServices.Instance.GetService<IUIService>();
            try
            {
                // A missing project or a missing service ends the call silently: nothing is
                // generated and no message is shown.
                if (project == null)
                {
                    return;
                }

                ErrorReportingService service = project.GetService<ErrorReportingService>();

                if (service == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(comment))
                {
                    // The comment is written to the timed trace before Generate is called.
                    TimedTrace.WriteTimed(comment);
                }
                service.Send = send;
                service.Archive = archive;
                // The chosen folder is saved to the editor settings before generation, so it is
                // kept even when Generate throws.
                ProjectEditorSettings.Instance.ErrorReportsPath = path;
                service.BaseDir = path;
                service.IncludeProjectConfig = includeProject;
                service.Screenshoot = includeScreen;
                service.IncludeServiceData = includeServiceData;
                service.SaveDumpFull = saveDumpFull;
                // Generate returns the output path, which is then passed to the project dialog
                // service to show.
                var outputPath = service.Generate();

                var messageBox = SystemServices.Instance.GetService<IProjectDialogService>();

                messageBox.ShowErrorReportPathDialog(outputPath);
            }
            catch (Exception ex)
            {
                // Any failure, including one in the dialog call, is shown through the UI service
                // with the exception attached instead of being propagated.
                uis.Show(Properties.Resources.ErrorReportWindow_DoReport_Отчет, Properties.Resources.ErrorReportWindow_DoReport_ + ex.Message, ex);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The current text, when not empty, becomes the starting folder, and the dialog's
            // SelectedPath is copied back into the box after the dialog closes.
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(BaseDir.Text))
            {
                dialog.SelectedPath = BaseDir.Text;
            }
            dialog.ShowDialog();
            BaseDir.Text = dialog.SelectedPath;
        }

        #endregion
    }
}
