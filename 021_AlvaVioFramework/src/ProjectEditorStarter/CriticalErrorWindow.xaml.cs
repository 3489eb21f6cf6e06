/*
 * Window shown after a critical error that lets the user write an error report and then either
 * reopen a project or quit. On load, the report folder box takes the saved settings path, or the
 * project's ErrorReportingService folder when no path is saved. The report button copies the
 * checkbox choices and folder into that service, generates the report, runs Final, and then shows
 * the outcome through IUIService. Project and el must be set by the caller before either button is
 * used, because Final reads both when Reopen is checked.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ErrorReporting;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.Windows;
using System;
using System.Windows;
using System.Windows.Forms;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Логика взаимодействия для CriticalErrorWindow.xaml
    /// </summary>
    public partial class CriticalErrorWindow : CustomWindow
    {
        public ProjectInstance Project { get; set; }
        public ProjectEditorWindow el;

        public CriticalErrorWindow()
        {
            InitializeComponent();
            // Clearing Project and el on close drops the window's hold on the project and the
            // editor window.
            Closed += CriticalErrorWindow_Closed;
            Loaded += ErrorReportWindow_Loaded;

            (Content as FrameworkElement).LayoutTransform = AboutWindow.GetTransform();
        }

        protected override void OnInit()
        {
            base.OnInit();

            Minimazable = false;
            Maximazable = false;
        }

        private void CriticalErrorWindow_Closed(object sender, EventArgs e)
        {
            Project = null;
            el = null;
        }

        /// <summary>
        /// The saved settings path wins; the service folder is used only when the setting is empty
        /// and a project is attached.
        /// </summary>
        void ErrorReportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            string path = ProjectEditorSettings.Instance.ErrorReportsPath;
            if (String.IsNullOrEmpty(path) && Project != null)
            {
                ErrorReportingService rs = Project.GetService<ErrorReportingService>();
                if (rs != null)
                {
                    path = rs.BaseDir;
                }
            }
            BaseDir.Text = path;
        }

        /// <summary>
        /// With Reopen checked, the current editor project is disposed before the store's open
        /// call, and el.Project is replaced only when a project comes back. Unchecked, the
        /// application is shut down.
        /// </summary>
        void Final()
        {
            if (Reopen.IsChecked.Value)
            {
                StoreService store = Project.StoreProjectService;
                if (el.Project != null)
                {
                    el.Project.Dispose();
                }
                ProjectInstance p = store.OpenProject(null);
                if (p != null)
                {
                    el.Project = p;
                }
            }
            else
            {
                System.Windows.Application.Current.Shutdown();
                Close();
            }
        }

        /// <summary>
        /// ok becomes true only when a project and its reporting service exist and Generate
        /// returns. Final runs on every path before any message, so the message appears after the
        /// reopen or shutdown step.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bool ok = false;
            IUIService uis = SystemServices.Instance.GetService<IUIService>();

            String report = "";
            try
            {
                if (Project != null)
                {
                    ErrorReportingService rs = Project.GetService<ErrorReportingService>();
                    if (rs != null)
                    {
                        rs.Send = Send.IsChecked.Value;
                        rs.Archive = Archive.IsChecked.Value;
                        // The folder is saved to settings here, so the next time this window loads
                        // it shows the same folder.
                        ProjectEditorSettings.Instance.ErrorReportsPath = BaseDir.Text;
                        rs.BaseDir = BaseDir.Text;
                        rs.IncludeProjectConfig = IncludeProject.IsChecked.Value;
                        rs.Screenshoot = IncludeScreen.IsChecked.Value;
                        report = rs.Generate();
                        ok = true;
                    }
                }

                Final();
            }
            catch (Exception ex)
            {
                // On failure the exception text fills the message format, and Final still runs
                // before returning.
                uis.Show(UI.Properties.Resources.CriticalErrorWindow_Button_Click_Отчет, String.Format(UI.Properties.Resources.CriticalErrorWindow_Button_Click_, ex.Message), ex);
                Final();
                return;
            }

            if (!ok)
            {
                // With no project or service, the failure message is shown with an empty string in
                // place of the error text.
                uis.Show(UI.Properties.Resources.CriticalErrorWindow_Button_Click_Отчет, String.Format(UI.Properties.Resources.CriticalErrorWindow_Button_Click_, ""), null);
            }
            else
            {
                if (!Send.IsChecked.Value)
                {
                    uis.Show(UI.Properties.Resources.CriticalErrorWindow_Button_Click_Отчет, String.Format(UI.Properties.Resources.CriticalErrorWindow_FormRep, report), null);
                }
                else
                {
                    uis.Show(UI.Properties.Resources.CriticalErrorWindow_Button_Click_Отчет, String.Format(UI.Properties.Resources.CriticalErrorWindow_FormSendRep, report), null);
                }
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Final();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The result of ShowDialog is not checked, so the box always takes whatever
            // SelectedPath holds when the dialog closes.
            var dlg = new FolderBrowserDialog();
            if (!String.IsNullOrEmpty(BaseDir.Text))
            {
                dlg.SelectedPath = BaseDir.Text;
            }
            dlg.ShowDialog();
            BaseDir.Text = dlg.SelectedPath;
        }
    }
}
