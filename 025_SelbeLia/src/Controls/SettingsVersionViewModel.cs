/*
 * View model for checking and loading the settings version of a host tree object through the
 * settings service, with progress shown as a VersionStateType state. The Check and Update commands
 * run the service call on a background thread and post the resulting state back through
 * ThreadHolder; whether each command is available depends only on the current state. Settings
 * service events also move the state: an update of this host's item gives AutoUpdated, and a null
 * worker result gives ConnectionFailed. InitializeInternal must run before any command or method,
 * since they all use the services it fetches.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using AlvaVio.Library;
using SelbeLia.Resources.Localization;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Hlp;
using SelbeLia.Resources;
using SelbeLia.ViewModels;

namespace SelbeLia.Controls
{
    public class SettingsVersionStateEventArgs : EventArgs
    {
        public readonly VersionStateType VersionState;
        public SettingsVersionStateEventArgs(VersionStateType versionState)
        {
            VersionState = versionState;
        }
    }

    public class SettingsVersionViewModel : DataViewModel
    {
        #region Siervices

        private SelbeLia.Services.ISettingsService _settingsService;
        private SelbeLia.Services.ISecurityService _securityService;

        #endregion

        #region Vars

        /// <summary>
        /// Holds the running check or update worker; the completion callback clears it and
        /// DisposeInternal waits on it.
        /// </summary>
        private Thread _thread;
        private SelbeLia.Services.ProviderInfo _settingsProvider;
        private VersionStateType _versionState;
        private string _settingsProviderName;

        #endregion

        #region Constructors

        public SettingsVersionViewModel()
        {
            CheckVersionCommand = new RelayCommand(CheckVersion_Executed, CheckVersion_CanExecute);
            UpdateVersionCommand = new RelayCommand(UpdateVersion_Executed, UpdateVersion_CanExecute);
        }

        #endregion

        #region Properties

        public bool IsSuccessfulLastUpdate
        {
            get { return _settingsService.IsSuccessfulLastUpdate; }
        }

        public SelbeLia.Services.ProviderInfo SettingsProvider
        {
            get { return _settingsProvider; }
        }

        public VersionStateType VersionState
        {
            get { return _versionState; }
            set
            {
                // Raises a change notification only when the value differs.
                if (_versionState == value)
                    return;

                _versionState = value;
                NotifyPropertyChanged("VersionState");
            }
        }

        public string SettingsProviderName
        {
            get { return _settingsProviderName; }
            set
            {
                if (_settingsProviderName == value)
                    return;

                _settingsProviderName = value;
                NotifyPropertyChanged("SettingsProviderName");
            }
        }

        #endregion

        #region Lifecycles

        protected override void InitializeInternal()
        {
            // Services are fetched first because UpdateSettingsProvider and IsSuccessfulLastUpdate
            // read them; a failed last update starts the page in ConnectionFailed, and events are
            // subscribed last.
            _settingsService = HostObject.Project.GetService<SelbeLia.Services.ISettingsService>();
            _securityService = HostObject.Project.GetService<SelbeLia.Services.ISecurityService>();
            
            UpdateSettingsProvider();
            if (!IsSuccessfulLastUpdate)
                VersionState = VersionStateType.ConnectionFailed;
            SubscribeToEvents();
        }

        protected override void DisposeInternal()
        {
            if (_thread != null)
            {
                // Waits up to 60 seconds for a running worker before aborting it; a failure to
                // abort is only traced.
                if (!_thread.Join(TimeSpan.FromSeconds(60)))
                {
                    try
                    {
                        _thread.Abort();
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex);
                    }
                }
                _thread = null;
            }

            UnsubscribeFromEvents();
            
            // The update callbacks test _settingsService for null, so a worker finishing after
            // this point does not resubscribe to events.
            _settingsService = null;
            _securityService = null;
            _settingsProvider = null;
            _settingsProviderName = null;
        }

        #endregion

        #region Public methods

        public void UpdateSettingsProvider()
        {
            _settingsProvider = _securityService.CommonSettings.SettingsProvider;
            // Assigned through the property so bindings are notified when the provider name
            // changes.
            SettingsProviderName = _settingsProvider.FullName;
        }

        public void SubscribeToEvents()
        {
            _settingsService.SettingsUpdated += _settingsService_SettingsUpdated;
            _settingsService.SettingsWorkerUpdated += _settingsService_SettingsWorkerUpdated;
        }

        public void UnsubscribeFromEvents()
        {
            _settingsService.SettingsUpdated -= _settingsService_SettingsUpdated;
            _settingsService.SettingsWorkerUpdated -= _settingsService_SettingsWorkerUpdated;
        }

        /// <summary>
        /// Picks the check by host type: the system root checks system settings, a computer checks
        /// system plus computer settings, and any other object checks its own settings. The result
        /// is tri-state: true, false or null, and callers map null to ConnectionFailed.
        /// </summary>
        public bool? CheckSettingsVersion()
        {
            if (HostObject is SelbeLia.Hlp.SystemRootHlp)
                return _settingsService.CheckSystemSettings();

            if (HostObject is SelbeLia.Hlp.ComputerHlp)
                return _settingsService.CheckSysAndCompSettings((SelbeLia.Hlp.ComputerHlp)HostObject);

            return _settingsService.CheckObjectSettings(HostObject);
        }

        /// <summary>
        /// Uses the same dispatch as CheckSettingsVersion but loads the settings, passing false to
        /// each load call.
        /// </summary>
        public bool? UpdateSettingsVersion()
        {
            if (HostObject is SelbeLia.Hlp.SystemRootHlp)
                return _settingsService.LoadSystemSettings(false);
        
            if (HostObject is SelbeLia.Hlp.ComputerHlp)
                return _settingsService.LoadSysAndCompSettings((SelbeLia.Hlp.ComputerHlp)HostObject, false);

            return _settingsService.LoadObjectSettings(HostObject, false);
        }
        
        /// <summary>
        /// Synchronous variant of the Check command on the caller's thread: true gives Checked,
        /// false gives CheckingFailed and null gives ConnectionFailed.
        /// </summary>
        public bool? CheckVersionAndUpdateState()
        {
            var result = CheckSettingsVersion();
            if (result == true)
                VersionState = VersionStateType.Checked;
            else if (result == false)
                VersionState = VersionStateType.CheckingFailed;
            else
                VersionState = VersionStateType.ConnectionFailed;
            return result;
        }

        public bool? UpdateVersionAndUpdateState()
        {
            // Events are detached during the load so notifications raised by this update do not
            // switch the state to AutoUpdated or ConnectionFailed before the result is set.
            UnsubscribeFromEvents();
            var result = UpdateSettingsVersion();
            SubscribeToEvents();
            if (result == true)
                VersionState = VersionStateType.Updated;
            else if (result == false)
                VersionState = VersionStateType.UpdatingFailed;
            else
                VersionState = VersionStateType.ConnectionFailed;
            return result;
        }

        #endregion

        #region Events

        private void _settingsService_SettingsUpdated(int itemID, SelbeLia.Services.SettingsType typeID)
        {
            // Only updates of this host's item count; the settings type is ignored.
            if (itemID != HostObject.ID)
                return;

            VersionState = VersionStateType.AutoUpdated;
        }

        private void _settingsService_SettingsWorkerUpdated(bool? result)
        {
            if (result == null)
            {
                VersionState = VersionStateType.ConnectionFailed;
                return;
            }

            // A successful worker run changes only a ConnectionFailed state, to
            // ConnectionRestored; any other state is kept.
            if(_versionState == VersionStateType.ConnectionFailed)
                VersionState = VersionStateType.ConnectionRestored;;
        }

        #endregion
        
        #region Commands

        public RelayCommand CheckVersionCommand { get; set; }
        public RelayCommand UpdateVersionCommand { get; set; }

        #region CheckVersion

        /// <summary>
        /// The result is applied on ThreadHolder, which also clears _thread. An exception is traced
        /// and reported as ConnectionFailed, so Check is enabled again.
        /// </summary>
        void CheckVersion_Executed()
        {
            // Set before the worker starts so CheckVersion_CanExecute disables the command while
            // it runs.
            VersionState = VersionStateType.Checking;
            _thread = new Thread(() =>
            {
                try
                {
                    bool? result = CheckSettingsVersion();
                    // State changes and _thread are touched only inside the posted action, not on
                    // the worker thread.
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        if (result == true)
                            VersionState = VersionStateType.Checked;
                        else if (result == false)
                            VersionState = VersionStateType.CheckingFailed;
                        else
                            VersionState = VersionStateType.ConnectionFailed;
                    }
                        ));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        VersionState = VersionStateType.ConnectionFailed;
                    }));
                }
            });

            _thread.Start();
        }

        bool CheckVersion_CanExecute()
        {
            // Check is disabled while a check or update runs, after a failed check (Update is
            // offered then), and in AutoUpdated; it is enabled in states such as Checked, Updated,
            // UpdatingFailed, ConnectionFailed or ConnectionRestored.
            return _versionState != VersionStateType.Checking &&
                   _versionState != VersionStateType.CheckingFailed &&
                   _versionState != VersionStateType.Updating &&
                   _versionState != VersionStateType.AutoUpdated;
        }

        #endregion

        #region UpdateVersion
        
        void UpdateVersion_Executed()
        {
            // An automatic update is only acknowledged: the state becomes Updated and no worker
            // starts.
            if (_versionState == VersionStateType.AutoUpdated)
            {
                VersionState = VersionStateType.Updated;
                return;
            }
            
            // Detached before the load so its own events do not change the state; the completion
            // callbacks reattach them.
            UnsubscribeFromEvents();
            VersionState = VersionStateType.Updating;
            _thread = new Thread(() =>
            {
                try
                {
                    bool? result = UpdateSettingsVersion();
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        // A null service here means the view model was disposed meanwhile, so the
                        // result is dropped and events stay detached.
                        if (_settingsService == null)
                            return;
                        SubscribeToEvents();
                        if (result == true)
                            VersionState = VersionStateType.Updated;
                        else if (result == false)
                            VersionState = VersionStateType.UpdatingFailed;
                        else
                            VersionState = VersionStateType.ConnectionFailed;
                    }
                        ));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        if (_settingsService == null)
                            return;
                        SubscribeToEvents();
                        // Unlike a failed check, an exception during an update is reported as
                        // UpdatingFailed.
                        VersionState = VersionStateType.UpdatingFailed;
                    }));
                }
            });

            _thread.Start();
        }

        bool UpdateVersion_CanExecute()
        {
            // Update is offered in only two states. For example, a check returning false gives
            // CheckingFailed, which disables Check and enables Update, and a successful update
            // gives Updated, which reverses that.
            return _versionState == VersionStateType.AutoUpdated ||
                   _versionState == VersionStateType.CheckingFailed;
        }

        #endregion
    }
        #endregion
}
