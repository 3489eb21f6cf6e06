/*
 * Single-instance window that resets the groups of settings the user ticks back to their defaults.
 * The caller sets Host before the reset button is used. Button_Click handles three checkboxes: the
 * editor settings, the host's panel settings, and the XML filter files in the project's filters
 * folder. It then closes the window and reports success through IUIService, or reports failure
 * with the exception. Closing clears Host and the static instance and gives focus back to the
 * owner window.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.ComponentModel;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Interaction logic for ResetDefaultsWindow.xaml
    /// </summary>
    public partial class ResetDefaultsWindow
    {
        static ResetDefaultsWindow _instance;

        public static ResetDefaultsWindow Instance
        {
            get
            {
                // Created lazily and cleared again on Closing, so each open after a close gets a
                // fresh window.
                return _instance ?? (_instance = new ResetDefaultsWindow());
            }
        }

        /// <summary>
        /// Must be set before the reset runs when PS or Filters is ticked. If it is null, a
        /// NullReferenceException is thrown inside the try and is reported as a failed reset.
        /// </summary>
        public HostService Host;

        public string ProjectName;

        /// <summary>
        /// Конструктор окна
        /// </summary>
        public ResetDefaultsWindow()
        {
            InitializeComponent();
            Closing += UpdateLibrariesWindow_Closing;
            var el = Content as FrameworkElement;
            // The as-cast with a null check skips the transform when Content is not a
            // FrameworkElement.
            if (el != null) el.LayoutTransform = AboutWindow.GetTransform();
            Init();
        }

        /// <summary>
        /// Инициализация окна
        /// </summary>
        public void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 185;
            Width = 600;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            LayoutTransform = AboutWindow.GetTransform();
        }

        /// <summary>
        /// Функция закрытия окна
        /// </summary>
        private void UpdateLibrariesWindow_Closing(object sender, CancelEventArgs e)
        {
            // Drops the host reference and the static instance so the next Instance builds a new
            // window, then reactivates the owner if there is one.
            Host = null;
            _instance = null;
            if (Owner != null) 
                Owner.Activate();
        }

        /// <summary>
        /// Функция восстанавливления умолчаний
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a bool?; null (indeterminate) is treated the same as unchecked.
                if (PES.IsChecked != null)
                    if ((bool)PES.IsChecked)
                        ProjectEditorSettings.Instance.ResetToDefaults();

                if (PS.IsChecked != null)
                    if ((bool)PS.IsChecked)
                        Host.PanelSettings.ResetToDefaults();

                if (Filters.IsChecked != null)
                {
                    if ((bool)Filters.IsChecked)
                    {
                        // The cast to VisualInstance throws if Host.Instance is of another type,
                        // and that is reported as a failure by the outer catch.
                        string path = EnvironmentHelper.GetFiltersPath(((VisualInstance)Host.Instance).ProjectInstance);
                        // GetFiles searches only the top folder here, so only .xml files directly
                        // inside it are deleted and subfolders are left alone. A missing or empty
                        // path skips this step.
                        if (!string.IsNullOrEmpty(path) && System.IO.Directory.Exists(path))
                            foreach (string fileName in System.IO.Directory.GetFiles(path, "*.xml"))
                                try
                                {
                                    System.IO.File.Delete(fileName);
                                }
                                catch
                                {
                                    Thread.Sleep(200);
                                    try
                                    {
                                        File.Delete(fileName);
                                    }
                                    catch (Exception ex)
                                    {
                                        TimedTrace.WriteException(false, ex);
                                    }
                                }
                    }
                }

                // Steps already done are not undone if a later one throws. For example, if PES is
                // ticked and Host is null, the editor settings stay reset while a failure is
                // reported.
                Close();
                IUIService ui = SystemServices.Instance.GetService<IUIService>();
                if (ui != null)
                    ui.Show(UI.Properties.Resources.ResetDefaultsWindow_Button_Click_Восстановление_умолчаний, UI.Properties.Resources.ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_успешно, null);
            }
            catch (Exception ex)
            {
                // An exception thrown before Close leaves the window open, so the user can see the
                // failure message and try again.
                IUIService ui = SystemServices.Instance.GetService<IUIService>();
                if (ui != null)
                    ui.Show(UI.Properties.Resources.ResetDefaultsWindow_Button_Click_Восстановление_умолчаний, UI.Properties.Resources.ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_неуспешно, ex);
            }
        }

        /// <summary>
        /// Функция закрытия окна
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
