/*
 * Lists libraries with checkboxes and refreshes the selected ones through each item's
 * LibraryReferenceService under one long operation, then resets the bitmap cache and closes.
 * Callers fill Source, and OnApplyTemplate binds it to the list. A shared window is reached
 * through Instance; closing it clears that cached instance and reactivates the owner.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Editors
{
    public partial class UpdateLibrariesWindow
    {
        /// <summary>
        /// Must be assigned before the template is applied. OnApplyTemplate binds List to the
        /// reference held at that moment, so replacing Source afterwards does not change what the
        /// list shows.
        /// </summary>
        public ObservableCollection<LibraryItemUpdateWrap> Source { get; set; }

        #region Singleton

        private static UpdateLibrariesWindow _instance;
        public static UpdateLibrariesWindow Instance => _instance ?? (_instance = new UpdateLibrariesWindow());

        #endregion

        #region ctor

        public UpdateLibrariesWindow()
        {
            InitializeComponent();
            Closing += UpdateLibrariesWindow_Closing;
            var fe = Content as FrameworkElement;
            if(fe != null)
                fe.LayoutTransform = AboutWindow.GetTransform();
            Init();
        }

        /// <summary>
        /// Passes the window to the base constructor and applies only Init. The Closing handler
        /// that resets Instance is attached only by the parameterless constructor.
        /// </summary>
        public UpdateLibrariesWindow(Window win ) : base (win)
        {
            Init();
        }

        /// <summary>
        /// Fixed size of 700 by 300, centered on screen, closable and maximizable but not
        /// minimizable, and kept off the taskbar.
        /// </summary>
        public void Init()
        {
            Maximazable = true;
            Minimazable = false;
            Closable = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 300;
            Width = 700;
            ShowInTaskbar = false;
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            List.ItemsSource = Source;
        }

        public static bool ForceUpdate;

        #region Обработчики событий

        private void UpdateLibrariesWindow_Closing(object sender, CancelEventArgs e)
        {
            _instance = null;
            Owner?.Activate();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            UpadateLibraries();   
        }

        #endregion

        public void UpadateLibraries()
        {
            // The window is disabled while updating and re-enabled just before it closes.
            IsEnabled = false;
            // A three-state checkbox with no value counts as unchecked.
            var important = UpdateRecursive.IsChecked.HasValue && UpdateRecursive.IsChecked.Value;

            if (Source != null && Source.Count > 0)
            {
                ProjectInstance instance = null;
                // The UI service comes from the first item's project. If the list is empty or that
                // service is missing, nothing is refreshed and the window simply closes.
                var service = Source.FirstOrDefault()?.Instance.ProjectInstance.GetService<IUIService>();
                if (service != null)
                {
                    // Progress counts one step per row, selected or not, because each row opens a
                    // nested one-step operation before its IsSelected check.
                    using (var op = service.CreateLongOperation(Properties.Resources.LongOperationMessage_Обновление_библиотек, Source.Count))
                    {
                        foreach (var item in Source)
                        {
                                using (op.StartNestedLongOperation(Properties.Resources.LongOperationMessage_Обновление + "  \"" +
                                                                   item.Instance.DisplayName + "\"", 1))
                                {
                                    if (item.IsSelected)
                                    {
                                        var libService = item.Instance.GetService<LibraryReferenceService>();
                                        if (libService != null)
                                        {
                                            try
                                            {
                                                libService.RefreshLibrary(important);
                                                // Remembers the project of the most recent
                                                // successful refresh; rows with no
                                                // LibraryReferenceService, or with a failed refresh,
                                                // leave it unchanged.
                                                instance = item.Instance.ProjectInstance;
                                            }
                                            catch (Exception ex)
                                            {
                                                item.Instance.ProjectInstance.GetService<IUIService>().Show("Ошибка обновления " + item.Instance.DisplayName,
                                                    ex.Message, null);

                                                // After a failed refresh the error is shown and the
                                                // loop moves on to the next row.
                                                continue;
                                            }
                                        }
                                    }
                                }
                        }

                        // The bitmap cache is reset once, after all rows, and only when at least
                        // one refresh succeeded; only the last remembered project's cache is
                        // reset.
                        if (instance != null)
                        {
                            instance.GetService<BitmapCacheService>().ResetCache();
                        }
                    }
                }
            }
            IsEnabled = true;
            Close();
        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    
}
