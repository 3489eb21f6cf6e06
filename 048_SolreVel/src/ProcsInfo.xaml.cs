/*
 * A window shows process information. Its constructor builds a ProcessesVm from the window token
 * and the given interval, sets it as DataContext along with the title, and then loads the XAML.
 * When Initialized fires, the view model is registered with the tray bus. On Closing, that
 * registration and the view model are disposed, and Closed clears the application's MainWindow. A
 * CollapseDetailsNotification clears the grid selection, and a right click on the info button
 * copies the static Version to the clipboard.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SolreVel.Bus;
using SolreVel.Common;
using SolreVel.Notifications;
using SolreVel.Services.Logging;
using SolreVel.Services.TitleRetrieving;
using SolreVel.View;
using SolreVel.Vm;

namespace SolreVel
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ProcsInfoWindow : WindowBase, INotificationHandler<CollapseDetailsNotification>
    {
        
        /// <summary>
        /// This holds the token returned by the tray bus registration; disposing it ends the
        /// registration. It is null until Initialized has run and again after Closing.
        /// </summary>
        private IDisposable _unregisterToken;
        public static string Version { set; get; }
        public ProcsInfoWindow(int milliseconds)
        {
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 07");
            // The view model is set as DataContext before InitializeComponent, so the XAML
            // bindings and the Initialized handler already see it.
            var vm = new ProcessesVm(WindowToken, milliseconds);
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 08");
            DataContext = vm;
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 09");
            Title = TitleService.GetTitleForProcsWindow(false);

            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 10");
            // Initialized is raised during InitializeComponent, so the handler is attached before it.
            Initialized += ProcsInfoWindow_Initialized;
            InitializeComponent();
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 10+");
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 11");
            Closing += ProcsInfoWindow_Closing;
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 12");
            Closed += (s, e) =>
            {
                App.Current.MainWindow = null;
            };
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 13");
        }

        private void ProcsInfoWindow_Initialized(object sender, EventArgs e)
        {
            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 14");
            // Registration with the tray bus happens only when DataContext is a ProcessesVm.
            if (DataContext is ProcessesVm)
            {
                SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 15");
                _unregisterToken = (SingletonBase<TrayBus, ITrayBus>.Instance as TrayBus).RegisterInstance(DataContext);
            }
        }

        private void ProcsInfoWindow_Closing(object sender, CancelEventArgs e)
        {
            // The token is cleared after disposal, so a later Closing event does not dispose it
            // again.
            _unregisterToken?.Dispose();
            _unregisterToken = null;
            (DataContext as IDisposable)?.Dispose();
        }

        #region Implementation of INotificationHandler<in CollapseDetailsNotification>

        public void HandleNotification(CollapseDetailsNotification @event)
        {
            // ProcsGrid is null until InitializeComponent has created it, and cells are unselected
            // only when a row is selected.
            if (ProcsGrid == null) return;
            if (ProcsGrid.SelectedIndex != -1)
            {
                ProcsGrid.UnselectAllCells();
            }
        }

        #endregion

        private void InfoButton_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Version is static and shared by all windows; if it was never set, the copied text
            // ends after "RT Version: ".
            Clipboard.SetText("RT Version: " + Version);
        }
    }
}
