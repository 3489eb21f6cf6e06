/*
 * Shows and drives the controller status page: a one-second DispatcherTimer polls the
 * RedundancyManager, reached through the controller manager service's session, and copies each
 * node driver's connection, master or slave role, error and failure flags, and pending load
 * commands into the controls. When no manager exists, the page switches to the unavailable panel
 * and collapses the node columns. The timer, the reopen button and the constructor bring the main
 * panel back through SetContent and InitPage. When the user flips a manual, program-failure or
 * ignore switch, the new redundant state goes to that node's driver, and a timestamp keeps polling
 * from overwriting the switch for ten seconds. Buttons queue config, program, values and archive
 * load commands on the manager or on one driver, passing restart flags read from two check boxes
 * and then clearing them. The _programChanging flag lets the switch handlers tell polling writes
 * apart from user clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library.Gui;
using System.Windows.Media;
using SelbeLia.Common;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Vm;
using Controllers.ControllerTypes;
using Controllers.Properties;
using Controllers.RT;
using Controllers.RT.Commands;
using Controllers.Configuration.RTConfig;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService.View
{
    public partial class ControllerPageView : UserControl, IDisposable
    {
        private readonly ControllerManagerService _controllerManagerService;
        private readonly ControllerConfigurationService _controllerConfigurationService;
        private readonly AlvaVio.Framework.Core.DataModel.Instances.ProjectInstance _projectInstance;
        /// <summary>
        /// Holds the config and options tables bound below, and handles project export and the
        /// tab's loaded and unloaded events.
        /// </summary>
        private ControllerPageViewModel _vm;
        /// <summary>
        /// Texts for a node's picture block, chosen in UpdateControllerState: the first when the
        /// node is connected and is master, the third when it is connected but not master, the
        /// second when its state is not OK.
        /// </summary>
        private string _currentController = "MASTER";
        private string _notConnectd = "Отключен";
        private string _notCurrentController = "Slave";
        /// <summary>
        /// Ticks once a second on the dispatcher thread that created the view, so each tick runs on
        /// the UI thread alongside the click handlers; Dispose stops it.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Both are captured in InitPage; the reserve driver is assigned only when the manager uses
        /// redundancy, so it stays null on a single-node setup.
        /// </summary>
        private ControllerDriver _mainDriver;
        private ControllerDriver _reservDriver;
        /// <summary>
        /// Supplies IsProgramUpdateSupported, which gates the program-load buttons in UpdateState.
        /// </summary>
        private IControllerPageServiceInfo _controllerPageServiceInfo;

        //при сбросе переключателей через этот таймаут их можно снова изменять пользователю
        private TimeSpan _redundantStateAfterChangeTimeout;
        /// <summary>
        /// UTC times of the last change of each switch. UpdateControllerState leaves a switch alone
        /// while less than _redundantStateAfterChangeTimeout has passed since its stamp. The
        /// default DateTime value means every switch is synced from the first poll.
        /// </summary>
        private DateTime _reservManualLastChanged;
        private DateTime _mainManualLastChanged;
        private DateTime _programMainFailureLastChanged;
        private DateTime _programReservFailureLastChanged;
        private DateTime _mainIgnoreFailureLastChanged;
        private DateTime _reservIgnoreFailureLastChanged;
        /// <summary>
        /// True only while UpdateControllerState writes IsChecked on the switches. The Checked and
        /// Unchecked handlers raised by those writes see it and do not send the polled value back
        /// to the driver as if the user had chosen it.
        /// </summary>
        private bool _programChanging;
        private static System.Windows.Media.Color _redc = new Color()
        {
            A = 0xFF,
            R = 0xFE,
            G = 0x34,
            B = 0x34
        };
        private static System.Windows.Media.Color _whitec = new Color()
        {
            A = 0xFF,
            R = 0x55,
            G = 0x77,
            B = 0xAA
        };
        /// <summary>
        /// Label backgrounds returned by StateToColor: _red for a problem or missing manager,
        /// _white otherwise.
        /// </summary>
        private static Brush _red = new SolidColorBrush(_redc);
        private static Brush _white = new SolidColorBrush(_whitec);


        public ControllerPageView(ControllerManagerService controllerManagerService, IControllerPageServiceInfo controllerPageServiceInfo, ControllerConfigurationService controllerConfigurationService, AlvaVio.Framework.Core.DataModel.Instances.ProjectInstance projectInstance, AlvaVio.Framework.Core.DataModel.Instances.ItemInstance hostItem)
        {
            _controllerManagerService = controllerManagerService;
            _controllerPageServiceInfo = controllerPageServiceInfo;
            _controllerConfigurationService = controllerConfigurationService;
            _projectInstance = projectInstance;
            InitializeComponent();

            // The view model gets the same services plus the host item, and the view binds its
            // collections directly instead of going through a DataContext.
            _vm = new ControllerPageViewModel(controllerConfigurationService, _controllerManagerService, projectInstance, hostItem);
            ConfigInfoTable.ItemsSource = _vm.ConfigInfoTable;
            OptionsTable.ItemsSource = _vm.OptionsTable;
            // Grouping is added to the default collection view of the options list, so
            // OptionsTable shows its rows under headers taken from each row's Category property.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(OptionsTable.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Category");
            view.GroupDescriptions.Add(groupDescription);

            // 10000 milliseconds, so a switch the user changed is held for ten seconds before
            // polling may overwrite it.
            _redundantStateAfterChangeTimeout = new TimeSpan(0, 0, 0, 0, 10000);
            InitializeComponent();
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 0, 1);
            // The timer starts before InitControls runs, but its first tick is dispatched only
            // after the constructor returns, because both run on the same dispatcher thread.
            _timer.Tick += (s, e) => _timer_Tick(s, new EventArgs());
            _timer.Start();
            InitControls();

            // firstTime makes SetContent run InitPage whenever a manager exists, even though the
            // main panel may already be visible from XAML.
            SetContent(true);
        }
        RedundancyManager GetManager()
        {
            // Null when there is no session or the session has no redundancy manager; the whole
            // page treats null as "controller unavailable".
            return _controllerManagerService.Session?.RedundancyManager;
        }

        /// <summary>
        /// With a manager, shows the main panel and reruns InitPage on the first call, or when the
        /// main panel is not visible. Without a manager, it switches to the unavailable panel
        /// unless that panel already shows. Example: a tick finds the unavailable panel visible and
        /// a manager present; controllerPage is collapsed, so InitPage runs once and later ticks
        /// skip it.
        /// </summary>
        private void SetContent(bool firstTime=false)
        {
            var manager = GetManager();
            if (manager != null && (!firstTime && controllerPage.Visibility!=Visibility.Visible || firstTime))
            {
                controllerUnavailablePage.Visibility = Visibility.Collapsed;
                controllerPage.Visibility = Visibility.Visible;
                InitPage();
                return;
            }

            if (manager == null && controllerUnavailablePage.Visibility != Visibility.Visible)
            {
                DisablePage();
            }
        }

        private void DisablePage()
        {
            controllerPage.Visibility = Visibility.Collapsed;
            controllerUnavailablePage.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Fetches the manager again on every read, so two reads in one method can differ if the
        /// session goes away; a null read also switches the page to unavailable.
        /// </summary>
        RedundancyManager Manager
        {
            get
            {
                var m = GetManager();
                if (m == null)
                    DisablePage();
                return m;
            }
        }
        public void Dispose()
        {
            // _isDisposed is set only when the library's recursive-dispose condition is false;
            // once it is set, the tick handler returns at once.
            if (!AlvaVio.Library.Extensions.SharpConditions.AllowOyyRecursiveDispose)
                _isDisposed = true;
            if (_timer.IsEnabled)
                _timer.Stop();
        }
        private bool ManagerExists()
        {
            // Reading Manager already calls DisablePage on null; most handlers start with this
            // guard so nothing below touches a null manager.
            if (Manager == null)
            {
                DisablePage();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hooks handlers in code and hides the per-node indicators and redundancy-only controls
        /// until InitPage and the polling show what applies. The manual, failure and ignore
        /// switches call their handlers on both check and uncheck.
        /// </summary>
        void InitControls()
        {
            buttonSetTime.Click += (s, e) => buttonSetTime_Click(s, new EventArgs());
            // The three scan radios hook only Checked. Checking one unchecks the others, so each
            // user choice raises one call that maps the checked radio to ChooseMode.
            radioScanCurrent.Checked += (s, e) => radioScanCurrent_CheckedChanged(s, new EventArgs());
            radioScanMain.Checked += (s, e) => radioScanCurrent_CheckedChanged(s, new EventArgs());
            radioScanReserv.Checked += (s, e) => radioScanCurrent_CheckedChanged(s, new EventArgs());
            buttonResetCofig.Click += (s, e) => buttonResetCofig_Click(s, new EventArgs());
            loadValues.Click += (s, e) => loadValues_Click(s, new EventArgs());
            _loadProgram.Click += (s, e) => _loadProgram_Click(s, new EventArgs());
            _resetConfig.Click += (s, e) => _ResetConfig_Click(s, new EventArgs());
            _revertProgramReserv.Click += (s, e) => _revertProgramReserv_Click(s, new EventArgs());
            _loadValuesReserv.Click += (s, e) => _loadValuesReserv_Click(s, new EventArgs());
            _revertConfigReserv.Click += (s, e) => _revertConfigReserv_Click(s, new EventArgs());
            _loadProgramReserv.Click += (s, e) => _loadProgramReserv_Click(s, new EventArgs());
            _resetConfigReserv.Click += (s, e) => _resetConfigReserv_Click(s, new EventArgs());
            // The disable-sync boxes hook only Checked and route to the program-failure handlers,
            // which read the _programXFailure switches, not these boxes.
            checkBoxReservDisableSync.Checked += (s, e) => _programReservFailure_CheckedChanged(s, new EventArgs());
            // The ignore boxes hook both events to one handler, which uses the sender to pick the
            // node.
            checkBoxReservIgnore.Checked += (s, e) => ignoreFailure_CheckedChanged(s, new EventArgs());
            checkBoxReservIgnore.Unchecked += (s, e) => ignoreFailure_CheckedChanged(s, new EventArgs());
            _programReservFailure.Checked += (s, e) => _programReservFailure_CheckedChanged(s, new EventArgs());
            _programReservFailure.Unchecked += (s, e) => _programReservFailure_CheckedChanged(s, new EventArgs());
            labelValuesReserv.MouseDown += (s, e) => label1_Click(s, new EventArgs());
            _reservManual.Checked += (s, e) => _reservManual_CheckedChanged(s, new EventArgs());
            _reservManual.Unchecked += (s, e) => _reservManual_CheckedChanged(s, new EventArgs());
            _reservHasError.MouseDown += (s, e) => _reservHasError_Click(s, new EventArgs());
            _revertProgramMain.Click += (s, e) => _revertProgramMain_Click(s, new EventArgs());
            _loadProgramMain.Click += (s, e) => _loadProgramMain_Click(s, new EventArgs());
            _loadValuesMain.Click += (s, e) => _loadValuesMain_Click(s, new EventArgs());
            _revertConfigMain.Click += (s, e) => _revertConfigMain_Click(s, new EventArgs());
            _resetConfigMain.Click += (s, e) => _resetConfigMain_Click(s, new EventArgs());
            checkBoxMainDisableSync.Checked += (s, e) => _programMainFailure_CheckedChanged(s, new EventArgs());
            checkBoxMainIgnore.Checked += (s, e) => ignoreFailure_CheckedChanged(s, new EventArgs());
            checkBoxMainIgnore.Unchecked += (s, e) => ignoreFailure_CheckedChanged(s, new EventArgs());
            _programMainFailure.Checked += (s, e) => _programMainFailure_CheckedChanged(s, new EventArgs());
            _programMainFailure.Unchecked += (s, e) => _programMainFailure_CheckedChanged(s, new EventArgs());
            _mainManual.Checked += (s, e) => _mainManual_CheckedChanged(s, new EventArgs());
            _mainManual.Unchecked += (s, e) => _mainManual_CheckedChanged(s, new EventArgs());
            labelValuesMain.MouseDown += (s, e) => labelValuesMain_Click(s, new EventArgs());
            _mainFailure.Visibility = Visibility.Collapsed;
            _mainHasError.Visibility = Visibility.Collapsed;
            labelConfigMain.Visibility = Visibility.Collapsed;
            labelProgramMain.Visibility = Visibility.Collapsed;
            labelValuesMain.Visibility = Visibility.Collapsed;
            _reservHasError.Visibility = Visibility.Collapsed;
            labelConfigReserv.Visibility = Visibility.Collapsed;
            labelProgramReserv.Visibility = Visibility.Collapsed;
            _reservFailure.Visibility = Visibility.Collapsed;
            labelValuesReserv.Visibility = Visibility.Collapsed;
            _reserv.Visibility = Visibility.Collapsed;
            buttonResetCofig.Visibility = Visibility.Collapsed;
            groupBoxScan.Visibility = Visibility.Collapsed;
            textBoxConfChanges.Visibility = Visibility.Collapsed;
            //запрещаем изменять состояние перед стартом таймера, иначе программа будет сразу считать что пользователь выбрал новое состояние
            radioScanCurrent.IsChecked = true;
            // Each failure switch stays disabled until its node's manual switch is on;
            // ManualChanged and UpdateState enable it.
            _programMainFailure.IsEnabled = false;
            _programReservFailure.IsEnabled = false;

            // The error box is read-only and wraps, because UpdateState fills it with several
            // newline-separated protection and start errors.
            textBoxConnectionError.TextWrapping = TextWrapping.Wrap;
            textBoxConnectionError.AcceptsReturn = true;
            textBoxConnectionError.IsReadOnly = true;
        }

        /// <summary>
        /// Runs when the main panel is shown. It captures the drivers and syncs the switches, sets
        /// the scan radio from ChooseMode, and hides the revert buttons. When values config is not
        /// stored it also hides all values controls, then runs UpdateState. Without a manager it
        /// disables the reset buttons and shows the unavailable panel.
        /// </summary>
        public void InitPage()
        {
            if (Manager != null)
            {
                var asm = System.Reflection.Assembly.GetAssembly(typeof(ControllerInstance));

                _mainDriver = Manager.MainDriver;
                UpdateMainState();
                if (Manager.UseRedundancy)
                {
                    _reservDriver = Manager.ReservDriver;
                    _reserv.Visibility = Visibility.Visible;
                    groupBoxScan.Visibility = Visibility.Visible;
                    UpdateReservState();
                    // Checking a radio here raises radioScanCurrent_CheckedChanged, which writes
                    // the same ChooseMode back to the manager.
                    if (Manager.ChooseMode == RedundancyManager.ChooseCurrentMode.CurrentMaster)
                        radioScanCurrent.IsChecked = true;
                    else if (Manager.ChooseMode == RedundancyManager.ChooseCurrentMode.Main)
                        radioScanMain.IsChecked = true;
                    else
                        radioScanReserv.IsChecked = true;
                }
                _resetConfigMain.IsEnabled = true;
                _revertProgramReserv.Visibility = Visibility.Collapsed;
                _revertProgramMain.Visibility = Visibility.Collapsed;
                _revertConfigMain.Visibility = Visibility.Collapsed;
                _revertConfigReserv.Visibility = Visibility.Collapsed;
                // When values config is stored, only buttonResetCofig is disabled here; its
                // visibility stays as InitControls left it.
                if (!Manager.Instance.StoreValuesConfig)
                {
                    loadValues.Visibility = Visibility.Collapsed;
                    _loadValuesMain.Visibility = Visibility.Collapsed;
                    labelValuesMain.Visibility = Visibility.Collapsed;
                    _loadValuesReserv.Visibility = Visibility.Collapsed;
                    labelValuesReserv.Visibility = Visibility.Collapsed;
                    _deleteControllerSettings.Visibility = Visibility.Collapsed;
                }
                else
                    buttonResetCofig.IsEnabled = false;
                UpdateState();
            }
            else
            {
                _resetConfigMain.IsEnabled = false;
                _resetConfig.IsEnabled = false;
                DisablePage();
            }
        }

        void UpdateMainState()
        {
            // Main and reserve share one routine; each node passes its own controls and the three
            // LastChanged stamps.
            UpdateControllerState(_mainDriver, _mainPicture, _mainHasError, _mainFailure, _mainManual, _mainManualLastChanged, _programMainFailure, _programMainFailureLastChanged, radioScanMain, checkBoxMainIgnore, _mainIgnoreFailureLastChanged);

        }

        void UpdateReservState()
        {
            UpdateControllerState(_reservDriver, _reservPicture, _reservHasError, _reservFailure, _reservManual, _reservManualLastChanged, _programReservFailure, _programReservFailureLastChanged, radioScanReserv, checkBoxReservIgnore, _reservIgnoreFailureLastChanged);
            // The scan group header names which node is currently polled: (1) when the main driver
            // is current, otherwise (2).
            groupBoxScan.Header = _mainDriver.IsCurrentDriver ? "Опрос (1)" : "Опрос (2)";
        }

        /// <summary>
        /// Timestamps are passed by value and only read, to decide whether a recent user change
        /// should still hold against the polled driver state.
        /// </summary>
        void UpdateControllerState(ControllerDriver driver, StiLightTextBlock picture, StiLightTextBlock error, StiLightTextBlock failure, ToggleButton manual, DateTime manualLastChanged, ToggleButton programFailure, DateTime programFailureLastChanged, RadioButton scanButton, ToggleButton ignoreFailure, DateTime ignoreFailureLastChanged)
        {
            // The picture shows the disconnected text when the state is not OK; otherwise it shows
            // master or slave from DirectMasterState.
            if (driver.State.StateIsOK)
            {
                if (driver.DirectMasterState)
                    picture.Text = _currentController;
                else
                    picture.Text = _notCurrentController;
            }
            else
            {
                picture.Text = _notConnectd;
            }
            // The scan radio of a node that is not currently polled is drawn gray.
            scanButton.Foreground = ((driver.IsCurrentDriver) ? SystemColors.ControlTextBrush : Brushes.Gray);
            error.Visibility = driver.State.HasError ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            failure.Visibility = driver.State.Failure ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // Setting IsChecked raises the Checked or Unchecked handlers synchronously. The flag
            // stops the send to the driver, but the manual and program-failure handlers stamp
            // their LastChanged before that check, so a switch changed by polling is held for the
            // timeout as well.
            _programChanging = true;
            var timeNow = DateTime.UtcNow;
            // Example: a change stamped at t=0 s is kept through polls up to t=10 s, since the
            // test is strictly greater; the poll at t=11 s copies the driver's
            // ManualProgramFailure.
            if (timeNow - manualLastChanged > _redundantStateAfterChangeTimeout)
                manual.IsChecked = driver.State.ManualProgramFailure;
            if (timeNow - programFailureLastChanged > _redundantStateAfterChangeTimeout)
                programFailure.IsChecked = driver.State.ProgramFailure;
            if (timeNow - ignoreFailureLastChanged > _redundantStateAfterChangeTimeout)
                ignoreFailure.IsChecked = driver.State.IgnoreFailure;
            _programChanging = false;
        }


        bool _isDisposed = false;
        private void _timer_Tick(object sender, EventArgs e)
        {
            // Ticks already queued can still arrive after Dispose stops the timer, so this check
            // stops them from touching the manager.
            if (_isDisposed)
            {
                return;
            }
            if (!ManagerExists())
            {
                // Node columns are shown by width: 0 hides a column, MaxWidth shows it.
                Node1Width.Width = 0;
                return;
            }
            // When coming back from the unavailable panel, node 1 stays at width 0 for this tick;
            // the next tick finds the main panel visible and restores its width.
            if(controllerUnavailablePage.Visibility==Visibility.Visible)
            {
                Node1Width.Width = 0;
                SetContent();
            }
            else
                Node1Width.Width = Node1Width.MaxWidth;
            UpdateMainState();
            if (Manager.UseRedundancy)
            {
                UpdateReservState();
                Node2Width.Width = Node2Width.MaxWidth;
            }
            else
                Node2Width.Width = 0;
            UpdateState();

        }

        /// <summary>
        /// Enables the node's failure switch to match the manual state on every change, including
        /// changes made by polling. It sends the manual value together with the current failure
        /// switch only when the user made the change.
        /// </summary>
        void ManualChanged(bool manual, ToggleButton failure, ControllerDriver driver)
        {
            if (!ManagerExists())
                return;
            failure.IsEnabled = manual;

            if (_programChanging)
                return;
            driver.SetRedundantState(new RedundantState(manual, failure.IsChecked == true));
        }

        void FailureChanged(bool manual, bool failure, ControllerDriver driver)
        {
            if (!ManagerExists())
                return;
            if (_programChanging)
                return;
            // Manual and failure are always sent together as one RedundantState, so a failure
            // change carries the node's current manual value.
            driver.SetRedundantState(new RedundantState(manual, failure));
        }

        /// <summary>
        /// The ref parameter lets one routine stamp the correct node's field. Unlike the manual and
        /// failure handlers, it stamps only after the _programChanging check, so polled changes to
        /// ignore are not held.
        /// </summary>
        void IgnoreFailureChanged(bool ignoreFailure, ControllerDriver driver, ref DateTime ignoreFailureLastChanged)
        {
            if (!ManagerExists())
                return;
            if (_programChanging)
                return;

            ignoreFailureLastChanged = DateTime.UtcNow;
            // Uses the SetRedundantState overload that takes only the ignore flag, leaving manual
            // and failure to their own calls.
            driver.SetRedundantState(ignoreFailure);
        }
        #region Events
        void _mainManual_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!ManagerExists())
                return;
            // The stamp comes before forwarding, so the next polls keep the user's choice for the
            // timeout.
            _mainManualLastChanged = DateTime.UtcNow;
            ManualChanged(_mainManual.IsChecked.Value, _programMainFailure, _mainDriver);
        }

        void _programMainFailure_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!ManagerExists())
                return;
            _programMainFailureLastChanged = DateTime.UtcNow;
            FailureChanged(_mainManual.IsChecked.Value, _programMainFailure.IsChecked.Value, _mainDriver);
        }

        void _reservManual_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!ManagerExists())
                return;
            _reservManualLastChanged = DateTime.UtcNow;
            ManualChanged(_reservManual.IsChecked.Value, _programReservFailure, _reservDriver);
        }

        void _programReservFailure_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!ManagerExists())
                return;
            _programReservFailureLastChanged = DateTime.UtcNow;
            FailureChanged(_reservManual.IsChecked.Value, _programReservFailure.IsChecked.Value, _reservDriver);
        }
        private void ignoreFailure_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!ManagerExists())
                return;
            // Any sender other than the main ignore box is treated as the reserve node.
            if (sender == checkBoxMainIgnore)
                IgnoreFailureChanged(checkBoxMainIgnore.IsChecked.Value, _mainDriver, ref _mainIgnoreFailureLastChanged);
            else
                IgnoreFailureChanged(checkBoxReservIgnore.IsChecked.Value, _reservDriver, ref _reservIgnoreFailureLastChanged);
        }

        Brush StateToColor(bool state)
        {
            // Without a manager the result is red whatever the state; with one, true means a
            // problem and gives red.
            if (!ManagerExists())
                return _red;
            if (!state)
                return _white;
            return _red;
        }

        /// <summary>
        /// Picks label text in priority order: command waiting to start, executing, no connection,
        /// then a config or program mismatch. Otherwise it hides the label. Example: an executing
        /// command on a disconnected driver shows the executing text on red, because
        /// StateToColor(!StateIsOK) is true.
        /// </summary>
        void SetLabelState(StiLightTextBlock label, ControllerDriver driver, LoadCommand loadCommand)
        {
            if (!ManagerExists())
                return;
            if (loadCommand.CommandState == CommandState.ReadyForStart)
            {
                label.Text = "Ожидание";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(!driver.State.StateIsOK);
            }
            else if (loadCommand.CommandState == CommandState.Executing)
            {
                label.Text = "Выполнение";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(!driver.State.StateIsOK);
            }
            else if (!driver.State.StateIsOK)
            {
                label.Text = "Нет связи";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(true);
            }
            else if (driver.State.ConfigDiffer && loadCommand is LoadConfigCommand)
            {
                label.Text = "Несоответствие";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(true);
            }
            else if (driver.State.ProgramDiffer && loadCommand is LoadExecFileCommand)
            {
                label.Text = "Несоответствие";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(true);
            }
            else
            {
                label.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// set state for label showing GetLoadFileCommand for driver
        /// </summary>
        /// <param name="differ">the differ result for this file</param>
        void SetFileCommandLabelState(StiLightTextBlock label, ControllerDriver driver, string file, bool differ)
        {
            if (!ManagerExists())
                return;
            // Any command found for the file that is not ReadyForStart is shown as executing; with
            // no command, the label falls through to the connection and differ checks.
            var loadCommand = driver.GetLoadFileCommand(file);
            if (loadCommand != null && loadCommand.CommandState == CommandState.ReadyForStart)
            {
                label.Text = "Ожидание";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(!driver.State.StateIsOK);
            }
            else if (loadCommand!=null)
            {
                label.Text = "Выполнение";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(!driver.State.StateIsOK);
            }
            else if (!driver.State.StateIsOK)
            {
                label.Text = "Нет связи";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(true);
            }
            else if (differ)
            {
                label.Text = "Несоответствие";
                label.Visibility = Visibility.Visible;
                label.Background = StateToColor(true);
            }
            else
            {
                label.Visibility = Visibility.Collapsed;
            }
        }

        #endregion Events

        #region Update State
        void UpdateState()
        {
            if (!ManagerExists())
                return;
            // Every editable control depends on CompInMasterMode. Program loading also needs
            // service support and the driver's platform; config and values loading also need the
            // instance's CanLoadControllerConfig.
            var canFix = Manager.CompInMasterMode;

            _mainManual.IsEnabled = canFix;
            _reservManual.IsEnabled = canFix;
            // A failure switch is enabled only while its node's manual switch is checked.
            _programMainFailure.IsEnabled = canFix && _mainManual.IsChecked.Value;

            _programReservFailure.IsEnabled = canFix && _reservManual.IsChecked.Value;
            _disableHotRestart.IsEnabled = canFix;
            _deleteControllerSettings.IsEnabled = canFix;
            // Platform lookup goes through the manager service for each driver; the reserve test
            // checks UseRedundancy first, so the reserve driver is not asked when redundancy is
            // off.
            _loadProgramMain.IsEnabled = canFix && _controllerPageServiceInfo.IsProgramUpdateSupported && _mainDriver.CanUpdateProgram(_controllerManagerService.GetControllerPlatform(_mainDriver));
            _loadProgramReserv.IsEnabled = canFix && _controllerPageServiceInfo.IsProgramUpdateSupported && Manager.UseRedundancy && _reservDriver.CanUpdateProgram(_controllerManagerService.GetControllerPlatform(_reservDriver));
            // The combined program button is enabled when either node may take a program.
            _loadProgram.IsEnabled = _loadProgramMain.IsEnabled || _loadProgramReserv.IsEnabled;
            var canLoadConf = canFix && Manager.Instance.CanLoadControllerConfig;
            _resetConfig.IsEnabled = canLoadConf;
            _resetConfigMain.IsEnabled = canLoadConf;
            loadValues.IsEnabled = canLoadConf;
            _loadValuesMain.IsEnabled = canLoadConf;
            SetLabelState(labelConfigMain, Manager.MainDriver, Manager.MainDriver.PendingLoadConfigCommand);
            SetLabelState(labelProgramMain, Manager.MainDriver, Manager.MainDriver.PendingLoadExecCommand);

            UpdateConfigChanges();
            if (Manager.UseRedundancy)
            {
                _resetConfigReserv.IsEnabled = canLoadConf;
                _loadValuesReserv.IsEnabled = canLoadConf;
                SetLabelState(labelConfigReserv, Manager.ReservDriver, Manager.ReservDriver.PendingLoadConfigCommand);
                SetLabelState(labelProgramReserv, Manager.ReservDriver, Manager.ReservDriver.PendingLoadExecCommand);
                // On the reserve node, the values label follows the values.bin file command and
                // ValuesConfigDiffer.
                SetFileCommandLabelState(labelValuesReserv, Manager.ReservDriver, "values.bin", Manager.ReservDriver.State.ValuesConfigDiffer);
            }
            // Error text lists protection errors and then start errors, each ending in a newline;
            // node prefixes are added only with redundancy. An empty string clears the box when
            // all is good.
            string errorString = "";
            if (!Manager.MainDriver.State.ProtectionIsOK)
            {
                if(Manager.UseRedundancy)
                    errorString = "Узел 1 : ";
                errorString += Manager.MainDriver.State.ProtectionError + "\n";
            }
            if (Manager.UseRedundancy && !Manager.ReservDriver.State.ProtectionIsOK)
                errorString += "Узел 2 : " + Manager.ReservDriver.State.ProtectionError + "\n";
            if (Manager.MainDriver.State.StartError != ControllerStartError.Good)
            {
                if (Manager.UseRedundancy)
                    errorString += "(Узел 1) ";
                errorString += "Ошибка запуска : " + Manager.MainDriver.State.StartErrorText + "\n";
            }
            if (Manager.UseRedundancy && Manager.ReservDriver.State.StartError != ControllerStartError.Good)
                errorString += "(Узел 2) Ошибка запуска : " + Manager.ReservDriver.State.StartErrorText + "\n";
            textBoxConnectionError.Text = errorString;
            _mainVersionText.Text = GetControllerVersionAndPlatform(Manager.MainDriver);
            if (Manager.UseRedundancy)
                _reservVersionText.Text = GetControllerVersionAndPlatform(Manager.ReservDriver);
            _currentVersionText.Text = global::Controllers.Const.ParseProgramVersion(global::Controllers.Const.CurrentVersion).ToString();
            // The time difference comes from whichever driver the manager currently polls.
            textBoxTimeDiff.Text = this.Manager.CurrentDriver.CacheAndFlags.SysTimeDifference.ToString();
        }

        private string GetControllerVersionAndPlatform(ControllerDriver driver)
        {
            // Shows the parsed program version, with the platform display name appended in
            // parentheses when the service returns one.
            var version = global::Controllers.Const.ParseProgramVersion(driver.State.ControllerProgramVersion).ToString();
            var platform = _controllerManagerService.GetControllerPlatformDisplayName(driver);
            if (platform != null)
            {
                version += " (" + platform + ")";
            }
            return version;
        }
        #endregion Update State

        private void _ResetConfig_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            // Flags are read once from the two check boxes and then cleared, so they apply to this
            // one queued command only; the other load handlers follow the same pattern.
            RestartFlags = ControllerRestartFlags.None;
        }

        /// <summary>
        /// Getter ORs together the flags whose check boxes are ticked; the setter ticks each box
        /// whose flag is in the value, so None unticks both.
        /// </summary>
        protected ControllerRestartFlags RestartFlags
        {
            get
            {
                var result = ControllerRestartFlags.None;
                if (_disableHotRestart.IsChecked.Value)
                    result |= ControllerRestartFlags.DisableHotRestart;
                if (_deleteControllerSettings.IsChecked.Value)
                    result |= ControllerRestartFlags.DeleteControllerSettings;
                return result;
            }
            set
            {
                _disableHotRestart.IsChecked = (value & ControllerRestartFlags.DisableHotRestart) != 0;
                _deleteControllerSettings.IsChecked = (value & ControllerRestartFlags.DeleteControllerSettings) != 0;
            }
        }

        private void _resetConfigMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.MainDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = ControllerRestartFlags.None;
        }

        private void _revertConfigMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.MainDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = ControllerRestartFlags.None;
        }

        private void _resetConfigReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            if (!Manager.UseRedundancy)
                return;
            Manager.ReservDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags); RestartFlags = ControllerRestartFlags.None;
        }

        private void _revertConfigReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.ReservDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = ControllerRestartFlags.None;
        }

        private void _loadProgram_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.MainDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags, GetControllerPlatform(Manager.MainDriver));
            // Both nodes get the same flags because RestartFlags is cleared only after the second
            // queue call.
            if (Manager.UseRedundancy)
                Manager.ReservDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags, GetControllerPlatform(Manager.ReservDriver));
            RestartFlags = ControllerRestartFlags.None;
        }

        private void _loadProgramMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.MainDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags, GetControllerPlatform(Manager.MainDriver)); RestartFlags = ControllerRestartFlags.None;
        }

        private void _revertProgramMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            // A revert passes null for the platform, unlike a user load, which looks the platform
            // up.
            Manager.MainDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags, null);
            RestartFlags = ControllerRestartFlags.None;
        }

        private void _loadProgramReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            if (!Manager.UseRedundancy)
                return;
            Manager.ReservDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags, GetControllerPlatform(Manager.ReservDriver)); RestartFlags = ControllerRestartFlags.None;
        }

        private void _revertProgramReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            if (!Manager.UseRedundancy)
                return;
            Manager.ReservDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags, null);
            RestartFlags = ControllerRestartFlags.None;
        }

        private void radioScanCurrent_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            // Only the checked radio decides the mode; if none is checked, ChooseMode is left
            // unchanged.
            if (radioScanCurrent.IsChecked.Value)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.CurrentMaster;
            else if (radioScanMain.IsChecked.Value)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Main;
            else if (radioScanReserv.IsChecked.Value)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Reserv;
        }

        #region Load
        #endregion Load

        private void _loadValuesMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            // Values loads pass null and do not read or clear the restart flags.
            Manager.MainDriver.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
        }

        private void _loadValuesReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.ReservDriver.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
        }

        private void loadValues_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        private void buttonResetCofig_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            // ResetConfig runs synchronously on the UI thread inside the CursorChanger scope,
            // which is disposed when it returns or throws.
            using (new CursorChanger(false))
                Manager.ResetConfig();
        }

        private void _loadArchiveSettings_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);

        }

        private void _loadArchiveSettingsMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.MainDriver.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
        }

        private void _loadArchiveSettingsReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            Manager.ReservDriver.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
        }

        private void buttonSetTime_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
            // Requests a full time sync on the driver the manager currently polls, the same one
            // whose time difference UpdateState shows.
            Manager.CurrentDriver.ImmediateSyncTime = TimeSyncMethod.Full;
        }

        private void label1_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
        }

        private void _reservHasError_Click(object sender, EventArgs e)
        {
            if (!ManagerExists())
                return;
        }

        private void labelValuesMain_Click(object sender, EventArgs e)
        {

        }

        private void ReopenPageButton_Click(object sender, RoutedEventArgs e)
        {
            // Without firstTime, the page is rebuilt only if the main panel is hidden; with no
            // manager, the unavailable panel stays.
            SetContent();
        }

        private void ExportProjectButton_Click(object sender, RoutedEventArgs e)
        {
            _vm.ExportProject();

        }
        
        private void CreateConfigButton_Click(object sender, RoutedEventArgs e)
        {
            var uiService = _projectInstance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
            // A long operation with one step wraps config creation; CreateConfig is skipped when
            // no configuration service was supplied.
            using (var longOperation = uiService.CreateLongOperation("Формирование конфигурации", 1))
            {
                _controllerConfigurationService?.CreateConfig(longOperation);
            }
        }

        private void TabItem_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tab load and unload are forwarded so the view model can react to the tab's lifetime.
            _vm.TabUnloaded();
        }

        private void TabItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _vm.TabLoaded();
        }
    }
}
