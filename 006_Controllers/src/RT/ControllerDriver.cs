/*
 * Drives the command exchange with one controller link for a RedundancyManager, which may hold a
 * main and a reserve driver. Each ProcessCommands pass advances the running command, then either
 * disconnects, starts the next command chosen in fixed priority order by CreateNewCommand, or asks
 * the ConnectionManager to connect. Callers queue work through the Put...ToCommandsQueue methods
 * and flag setters; these fill locked lists and single pending slots that the pass drains.
 * Connection-check results come back through ChangeConnectionState, which updates ControllerState,
 * raises or clears alarm conditions and schedules feature queries and config loads.
 * InternalMaxCommandPriorityToSend follows the same order, so external commands can be ranked
 * against internal work.
 */
using FB;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Persistence;
using AlvaVio.OPC;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLia.Common.Logging;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Controllers.Configuration;
using Controllers.Configuration.RTConfig;
using Controllers.ControllerTypes;
using Controllers.RT.Commands;
using Controllers.RT.ControllerFeatures;
using Controllers.RT.ModuleFault;
using Controllers.RT.Modem;
using Controllers.RT.Serial;
using Controllers.RT.Statistics;
using Controllers.RT.UDP;
using Controllers.Ports;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Controllers.RT
{
    public abstract class ControllerDriver : IDisposable, IFaultGenerator, IWorker
    {
        /// <summary>
        /// Priority values for internal work; higher means more urgent.
        /// InternalMaxCommandPriorityToSend returns one of them, and CreateNewCommand starts an
        /// external command only when the manager's external priority is strictly greater. For
        /// example, with only a write pending (940), an external priority of 950 wins and 940 does
        /// not.
        /// </summary>
        public class CommandPriority
        {
            public const int MaxPriority = 2000;
            public const int LoadExecCommand = 1100;
            public const int LoadConfigCommand = 1090;
            public const int LoadFileCommand = 1080;
            public const int CheckConnectionCommand = 1000;
            public const int RedundantStateCommand = 980;
            public const int GetDataCommand = 975;
            public const int UploadCommand = 974;
            public const int WriteFBConfigCommand = 970;
            public const int SendConstsCommand = 960;
            public const int DebuggerCommand = 950;
            public const int WriteCommand = 940;
            public const int ReadDataCommand = 800;
            public const int ReadArchiveCommand = 790;
        }

        private const LogCategories DriverLogCategory = LogCategories.ControllerDriver;

        private const EventStatus EventActive = EventStatus.EventOn;
        private const EventStatus EventInactive = EventStatus.EventOff;

        /// <summary>
        /// Alarm condition codes sent through SetEventState. The three MainDriver codes have
        /// ReservDriver counterparts that CorrectConditions substitutes when this driver is not the
        /// main one.
        /// </summary>
        private const ESysConditions NoConnectionCondition = (ESysConditions)16;
        private const ESysConditions StartErrorCondition = (ESysConditions)50;
        private const ESysConditions MainDriverNoConnectionCondition = (ESysConditions)22;
        private const ESysConditions ReservDriverNoConnectionCondition = (ESysConditions)20;
        private const ESysConditions MainDriverFailureCondition = (ESysConditions)15;
        private const ESysConditions ReservDriverFailureCondition = (ESysConditions)21;
        private const ESysConditions MainDriverStateCondition = (ESysConditions)23;
        private const ESysConditions ReservDriverStateCondition = (ESysConditions)24;

        /// <summary>
        /// File type passed to LoadFileCommand for both the values file and the archive config
        /// file.
        /// </summary>
        private const int ValuesConfigFileType = 16;

        protected readonly RedundancyManager _manager;
        /// <summary>
        /// Default limit returned by the virtual ProcessingTimeMax, which subclasses may override.
        /// </summary>
        protected TimeSpan _processingTimeMax = new TimeSpan(0, 1, 0);
        /// <summary>
        /// Command currently in progress. ProcessCommand treats null as idle, and it disposes the
        /// command and clears this field once CommandDone is set.
        /// </summary>
        protected CommandProcessor _commandProcessor;
        private bool _disposed = false;

        private ControllerStatistics _staticstics;
        protected ConnectionManager _connectionManager;
        protected readonly ReadingManager _readingManager;
        private readonly string _name;
        private readonly TimeSpan _timeSyncTimeout;
        /// <summary>
        /// Guards _redundantState and _ignoreFailure. The SetRedundantState overloads set them, and
        /// SendWriteRedundantStateCommandIfNeed reads and clears each one under this lock.
        /// </summary>
        private readonly object _lockForRedundantStateAndIgnoreFailure = new object();
        /// <summary>
        /// Time the last connection check started; NeedCheckForConnection measures the check
        /// interval from it.
        /// </summary>
        private DateTime _lastCheckForConnection = DateTime.MinValue;
        private bool _needToCheckConnection = false;
        /// <summary>
        /// Set only by ChangeConnectionState, when the check found the link alive, protection OK
        /// and the controller not in reserve. Any command error clears it.
        /// </summary>
        private bool _canBeCurrentDriver = false;
        private RedundantState _redundantState = null;
        /// <summary>
        /// Null means there is nothing to write. The nullable type lets false be sent as a real
        /// value.
        /// </summary>
        private bool? _ignoreFailure = null;
        private DateTime _lastTimeSync = DateTime.MinValue;
        private ControllerState _state = new ControllerState();
        private DateTime _lastCheckValuesFile = DateTime.MinValue;
        private DateTime _lastCheckArchiveConfigFile = DateTime.MinValue;
        /// <summary>
        /// Minimum gap between two periodic checks of the values file, and between two checks of
        /// the archive config file.
        /// </summary>
        private TimeSpan _checkFilesTimeout = TimeSpan.FromMinutes(1);
        /// <summary>
        /// A restart detected within this time of State.LastManualRestart is reported as a manual
        /// restart; a later one is reported as unknown.
        /// </summary>
        private readonly TimeSpan _detectManualRestartTimeout = TimeSpan.FromMinutes(10);
        /// <summary>
        /// While true, NeedCheckForConnection fires every 100 ms instead of waiting the normal
        /// interval.
        /// </summary>
        private bool _uninterruptedlySendCheckStateCommand = false;
        private bool _lastPacketEndedWithError = false;
        private DateTime _timeOfLastPacketError = DateTime.MinValue;
        private bool _needSetRTConfigId = false;
        /// <summary>
        /// FB config item IDs waiting to be written, consumed first in first out.
        /// PutWriteFBConfigCommandToCommandsQueue keeps them free of duplicates. Initialize
        /// replaces the list, and the list itself serves as the lock object.
        /// </summary>
        private LinkedList<int> _writinqFBConfigIDs;

        protected abstract void RunCommand(ControllerCommand command);
        private readonly ModuleFaultManager _faultManager;
        protected abstract ConnectionManager CreateConnectionManager();
        private readonly LoggerHlp _logger;
        private readonly ControllerInstance _controllerInstance;
        /// <summary>
        /// File loads waiting to run, keyed by CommandID. A new command for a file already queued
        /// replaces the old one in place.
        /// </summary>
        private LinkedList<LoadFileCommand> _pendingLoadFileCommands;
        /// <summary>
        /// Single slot for a config load. A command in the Completed state means the slot is empty;
        /// Initialize fills it with such a placeholder.
        /// </summary>
        private LoadConfigCommand _pendingLoadConfigCommand;
        private LoadExecFileCommand _pendingLoadExecCommand;
        private ControllerLoadOptions _controllerLoadOptions;
        private LinkedList<GetDataCommand> _pendingGetDataCommands;
        private LinkedList<UploadCommand> _pendingUploadCommands;

        public readonly CacheAndFlags CacheAndFlags;
        /// <summary>
        /// Copied from Instance at construction. When false, config loads and FB config writes are
        /// never queued, and ChangeConnectionState goes straight to the send-consts state.
        /// </summary>
        private bool _canLoadControllerConfig;
        /// <summary>
        /// Regular time-sync method. It is forced to None when syncing is off, or when no IP filter
        /// is set and the controller is not local.
        /// </summary>
        private TimeSyncMethod _syncTimeMethod;
        /// <summary>
        /// When not None, forces one time sync with this method on the next pass, whatever the
        /// period. It is then reset to None.
        /// </summary>
        private TimeSyncMethod _immediateSyncTime;
        /// <summary>
        /// While true, ProcessCommands does nothing except raise SuspendedEvent.
        /// </summary>
        private bool _suspended;

        /// <summary>
        /// Collects the shared objects from the manager. The ConnectionManager and the command
        /// queues are created later, in InitDriver, which CreateDriver calls after construction.
        /// Until then ProcessCommands cannot run.
        /// </summary>
        public ControllerDriver(RedundancyManager manager, string name, string header)
        {
            _name = header;
            _logger = new LoggerHlp(_name, DriverLogCategory);
            _timeSyncTimeout = TimeSpan.FromMinutes(60);
            _manager = manager;
            _controllerInstance = _manager.Instance;
            _readingManager = _manager.ReadingManager;
            _staticstics = new ControllerStatistics(this);
            _faultManager = new ModuleFaultManager(this);
            CacheAndFlags = new CacheAndFlags();
            _canLoadControllerConfig = Instance.CanLoadControllerConfig;
            _syncTimeMethod = Instance.CanSyncTime ? Instance.TimeSyncMethod : TimeSyncMethod.None;
            // Example: a TCP/IP method with an empty IpTimeSyncFilter on a non-local controller
            // ends as None, so only an explicit ImmediateSyncTime can cause a sync.
            if (_syncTimeMethod != TimeSyncMethod.None && string.IsNullOrEmpty(Instance.IpTimeSyncFilter) && !manager.ProxyFB.IsLocalController)
                _syncTimeMethod = TimeSyncMethod.None;
        }

        /// <summary>
        /// Order matters. The ConnectionManager must exist before State and the queues are reset,
        /// and ProcessCommands relies on all of them.
        /// </summary>
        protected virtual void InitDriver()
        {
            _connectionManager = CreateConnectionManager();
            _connectionManager.Init();
            State.Initialize();
            Initialize();
        }

        public string FullName => _name;

        /// <summary>
        /// Raised on every ProcessCommands pass while Suspended is true.
        /// </summary>
        public event EventHandler SuspendedEvent;
        public void OnSuspended()
        {
            SuspendedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised by ChangeConnectionState when the controller's tick counter goes backwards, with
        /// a reason of manual or unknown restart.
        /// </summary>
        public event ControllerRestartDetectedEventHandler ControllerRestartDetected;
        public void InvokeControllerRestartDetected(ControllerRestartDetectedEventArgs e)
        {
            ControllerRestartDetected?.Invoke(this, e);
        }

        public virtual TimeSpan ProcessingTimeMax
        {
            get { return _processingTimeMax; }
        }

        public virtual void SetSystemAbility(SystemAbility ability)
        {
            // Copies the serial and FB task limits of this controller's type into the shared
            // ability object. ChangeConnectionState calls this again when the parameter width or
            // byte order changes.
            var type = (ControllerType)ProxyFB.Insatance.Type;
            ability.MaxNumberOfSerialTask = type.MaxNumberOfSerialTask;
            ability.MaxNumberOfFbTask = type.MaxNumberOfFbTask;
        }

        /// <summary>
        /// Picks the subclass from the type of the first port. For a serial port, protocol driver
        /// ID 1 gives a serial driver and 3 a modem driver. Ethernet ports give a UDP driver that
        /// receives every port. Any other case throws ArgumentException, and an empty list fails on
        /// ports[0].
        /// </summary>
        public static ControllerDriver CreateDriver(RedundancyManager manager, List<PortInstance> ports, bool redundancyDriver, string name, string header)
        {
            ControllerDriver driver = null;
            if (ports[0] is RSInstance)
            {
                RSInstance portrs = (RSInstance)ports[0];
                
                if (portrs.CurrentProtocol.Protocol.DriverID == 1)
                    driver = new SerialControllerDriver(manager, portrs, name, header);
                else if(portrs.CurrentProtocol.Protocol.DriverID == 3)
                    driver = new ModemDriver(manager, portrs, name, header);
            }
            else if (ports[0] is EthernetInstance)
            {
                List<EthernetInstance> lst = new List<EthernetInstance>();
                // The foreach casts each element, so a non-Ethernet port after an Ethernet first
                // port throws InvalidCastException.
                foreach (EthernetInstance item in ports)
                    lst.Add(item);

                driver = new UDPControllerDriver(manager, lst, redundancyDriver, name, header);
            }
            // The exception text is built from the runtime type of the first port.
            if (driver == null)
                throw new ArgumentException(string.Format("Не могу вернуть ControllerDriver для {0}", ports[0].GetType()));

            // Initialization runs only after the subclass constructor has finished, so
            // CreateConnectionManager can use subclass fields.
            driver.InitDriver();

            return driver;
        }

        public ControllerStatistics ControllerStatistics
        {
            get { return _staticstics; }
            set { _staticstics = value; }
        }

        public ControllerProxyFB ProxyFB
        {
            get { return _manager.ProxyFB; }
        }

        public RedundancyManager Manager
        {
            get { return _manager; }
        }

        public bool IsCurrentDriver
        {
            get { return _manager.CurrentDriver == this; }
        }

        public bool IsMainDriver
        {
            get { return _manager.MainDriver == this; }
        }

        public bool DirectMasterState
        {
            get { return _canBeCurrentDriver; }
        }

        /// <summary>
        /// In CurrentMaster mode this returns the last connection-check result. In Main mode it is
        /// true only for the main driver. In any other mode it is true only for the reserve driver.
        /// </summary>
        public bool CanBeCurrentDriver
        {
            get 
            { 
                return _manager.ChooseMode == RedundancyManager.ChooseCurrentMode.CurrentMaster ?
                    _canBeCurrentDriver :
                    _manager.ChooseMode == RedundancyManager.ChooseCurrentMode.Main ? IsMainDriver : !IsMainDriver;
            }
        }

        /// <summary>
        /// Assumes a redundant pair. Without a reserve driver the main driver gets ReservDriver
        /// back, which may be null.
        /// </summary>
        public ControllerDriver OtherDriver
        {
            get { return IsMainDriver ? _manager.ReservDriver : _manager.MainDriver; }
        }

        /// <summary>
        /// Records the failure time and drops eligibility. If this is the current driver and its
        /// state is good, polling of the other driver starts, once.
        /// </summary>
        public void OnCommandError()
        {
            TimeOfLastPacketError = DateTime.UtcNow;
            _lastPacketEndedWithError = true;
            _canBeCurrentDriver = false;

            if (IsCurrentDriver && State.StateIsOK && !_manager.SendingCheckStateCommandToOtherDriver)
                _manager.StartSendCheckStateCommandToOtherDriver();
        }

        /// <summary>
        /// Stops the polling of the other driver that OnCommandError started, under the same
        /// current-driver and good-state conditions.
        /// </summary>
        public void OnCommandNoError()
        {
            _lastPacketEndedWithError = false;

            if (IsCurrentDriver && State.StateIsOK && _manager.SendingCheckStateCommandToOtherDriver)
                _manager.EndSendCheckStateCommandToOtherDriver();
        }

        /// <summary>
        /// Only stores the value. The write command is built later, in CreateNewCommand, through
        /// SendWriteRedundantStateCommandIfNeed. A second call before then overwrites the first.
        /// </summary>
        public void SetRedundantState(RedundantState state)
        {
            lock (_lockForRedundantStateAndIgnoreFailure)
                _redundantState = state;
        }

        public void SetRedundantState(bool ignoreFailure)
        {
            lock (_lockForRedundantStateAndIgnoreFailure)
                _ignoreFailure = ignoreFailure;
        }

        /// <summary>
        /// Only sets a flag. The check runs on the next CreateNewCommand, ahead of everything
        /// except the RT config ID command.
        /// </summary>
        public void PutCheckConnectionCommandToCommandsQueue()
        {
            _needToCheckConnection = true;
        }

        /// <summary>
        /// Returns true while a command is still running and false when idle or just finished. A
        /// false result lets the caller start a new command on the same pass. Exceptions from
        /// OnCommandDone are traced, not rethrown, so the processor is still disposed.
        /// </summary>
        private bool ProcessCommand()
        {
            if (_commandProcessor == null)
                return false;

            _commandProcessor.WorkUp();

            bool result = _commandProcessor.CommandDone;

            if (result)
            {
                try
                {
                    OnCommandDone();
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }
                _commandProcessor.Dispose();
                _commandProcessor = null;
            }
            return !result;
        }

        private void OnCommandDone()
        {
        }

        /// <summary>
        /// Applies the result of a connection check. It updates State, raises or clears alarms,
        /// detects controller restarts, queues a feature query after connection changes and
        /// schedules config loads or the send-consts step. It may also disconnect, or ask the
        /// manager to switch the current driver.
        /// </summary>
        public void ChangeConnectionState(CheckConnectionCommand checkCommand)
        {
            bool startLoadingControllerConfig = false;
            bool changedConnectionState = false;
            bool changedCanBeMainRedIcon = false;
            ConfigLoadingStatus configLoadingStatus = ConfigLoadingStatus.NoLoading;
            // Whether the controller answered. A failed protection answer clears
            // State.ProtectionIsOK here, but only OnFeaturesReceived sets it back to true.
            bool newCanBeCurrentDriverFlag = checkCommand.ConnectionIsAlive;
            if (newCanBeCurrentDriverFlag)
            {
                _protectionAnswerIsOK = checkCommand.ProtectionIsOK;
                if (!_protectionAnswerIsOK)
                    State.ProtectionIsOK = false;
            }

            // Example: alive, protection OK and not in reserve gives true. If any of the three is
            // false, this driver cannot become current.
            _canBeCurrentDriver = newCanBeCurrentDriverFlag && State.ProtectionIsOK && !checkCommand.InReserv;
            if (_canBeCurrentDriver)
                changedCanBeMainRedIcon = true;

            // Saved before the fields are copied, so that a change in start error can be detected
            // further down.
            var startError = State.StartError;

            // Flags are copied even from a failed check. The other fields are copied only when the
            // controller answered, so their last known values survive a lost link.
            State.StateFlags = checkCommand.StateFlags;
            if (newCanBeCurrentDriverFlag)
            {
                State.Failure = checkCommand.Failure;
                State.HasError = checkCommand.HasError;
                State.ManualProgramFailure = checkCommand.ManualProgramFailure;
                State.ProgramFailure = checkCommand.ProgramFailure;
                State.ConfigDiffer = checkCommand.ConfigDiffer;
                State.ControllerProgramVersion = checkCommand.ControllerProgramVersion;
                State.CanAccessParamsByID = checkCommand.CanAccessParamsByID;
                State.IgnoreFailure = checkCommand.IgnoreFailure;
                State.AvailableFeatures = checkCommand.AvailableFeatures;
                State.PlatformId = checkCommand.PlatformId;
                State.StartError = checkCommand.StartError;

                // True when the firmware is older than Const.CurrentVersion, or when the main
                // program part differs.
                State.ProgramDiffer = State.ControllerProgramVersion < Const.CurrentVersion || State.ProgramMainPartDiffer;
                // If the reported parameter width or byte order differs from the stored instance,
                // both are adopted. FB configs are rebuilt only when the byte order changed. The
                // config is stored, the ability limits are refreshed, and the config is marked as
                // differing so that it gets reloaded.
                var endianDiffer = Instance.ProcBigEndian != checkCommand.ProcBigEndian;
                if ((Instance.Use8ByteParam != checkCommand.Use8ByteParam) || endianDiffer)
                {
                    Instance.Use8ByteParam = checkCommand.Use8ByteParam;
                    Instance.ProcBigEndian = checkCommand.ProcBigEndian;
                    if (endianDiffer)
                    {
                        _manager.BinaryConfig.Config.RecreateFBConfigs();
                    }
                    _manager.BinaryConfig.StoreConfig();
                    this.SetSystemAbility(_manager.Ability);
                    State.ConfigDiffer = true;
                }

                // A load is scheduled when the config differs, and either autoload is allowed with
                // the main program part unchanged or a load is forced, and loading is allowed at
                // all. No load may be pending either: when one is, RequestLoadCommandRestartAction
                // only adds NoNeedRestart to the load options.
                if (State.ConfigDiffer && ((!State.ProgramMainPartDiffer && !Instance.DisableAutoLoadConfig) || Instance.ForceLoadConfig) 
                    && _canLoadControllerConfig && !RequestLoadCommandRestartAction(ControllerLoadOptions.NoNeedRestart))
                {
                    startLoadingControllerConfig = true;
                    configLoadingStatus = ConfigLoadingStatus.ConfigDiffer;
                }
            }
            else if (_manager.SendingCheckStateCommandToOtherDriver)
            {
                // On a failed check, polling of the other driver stops.
                _manager.EndSendCheckStateCommandToOtherDriver();
            }
            // The instance receives the new flag and the previous one, because
            // State.ConnectionAlive is only updated further down.
            _controllerInstance.OnChangeConnectionState(newCanBeCurrentDriverFlag, State.ConnectionAlive);
            // A link that comes back clears the disconnect alarm and counts as a connection
            // change.
            if (newCanBeCurrentDriverFlag && !State.ConnectionAlive)
            {
                changedConnectionState = true;
                SetDisconnectEventState("Нет соединения с узлом", EventInactive);
            }
            // A lost link raises the alarm only while the transport is still connected, and it
            // always returns the loading state to NeedConnection.
            if (!newCanBeCurrentDriverFlag && State.ConnectionAlive)
            {
                if (_connectionManager.Connected)
                    SetDisconnectEventState("Нет соединения с узлом", EventActive);

                State.LoadingState = ControllerLoadingState.NeedConnection;
            }

            if (newCanBeCurrentDriverFlag)
            {
                // A tick counter lower than the stored one means the controller restarted.
                // Example: stored 5000 and new 120 gives a restart, reported as manual if
                // LastManualRestart was less than ten minutes ago. It forces a config load and an
                // immediate time sync.
                if (State.ProgramTickCounter != null)
                    if (State.ProgramTickCounter.Value > checkCommand.Counter)
                    {
                        changedConnectionState = true;
                        ControllerRestartReason restartReason = (DateTime.UtcNow - State.LastManualRestart) < _detectManualRestartTimeout ? ControllerRestartReason.ManualRestart : ControllerRestartReason.UnknownReason;
                        startLoadingControllerConfig = true;
                        configLoadingStatus = ConfigLoadingStatus.ConfigDiffer;
                        // запланируем синхронизацию времени, тк модуль не мог ее сделать пока был перезагружен
                        _immediateSyncTime = _syncTimeMethod;
                        InvokeControllerRestartDetected(new ControllerRestartDetectedEventArgs(restartReason));
                    }

                // The first successful check after initialization also counts as a connection
                // change. LastManualRestart is reset so that one restart stamp is used only once.
                if (State.ProgramTickCounter == null)
                    changedConnectionState = true;
                State.LastManualRestart = DateTime.MinValue;
                State.ProgramTickCounter = checkCommand.Counter;
            }
            State.ConnectionAlive = newCanBeCurrentDriverFlag;

            // The start-error alarm is raised or cleared only when the value has changed since the
            // last check.
            if (startError != State.StartError)
            {
                if (State.StartError == ControllerStartError.Good)
                    this.SetEventState(StartErrorCondition, "", EventInactive);
                else
                    this.SetEventState(StartErrorCondition, "Ошибка запуска : " + State.StartErrorText, EventActive);
            }

            // Captured now for the features callback, which may run after State has changed again.
            bool needLoadConfig = State.StateIsOK && startLoadingControllerConfig && !Instance.DisableAutoLoadConfig && _canLoadControllerConfig;

            // While the controller needs activation, no feature query is sent.
            if ((changedConnectionState) && State.NeedActivation)
                changedConnectionState = false;
            // After any connection change the features are fetched first. PendingGetFeatures then
            // keeps the direct load below from running, and OnFeaturesReceived queues the load
            // once protection has been rechecked.
            if (changedConnectionState)
            {
                State.PendingGetFeatures = true;
                PutGetDataCommandToCommandsQueue(GetDataRequestType.gdrtGetFeatures, (x) => { OnFeaturesReceived(Encoding.UTF8.GetString(x.Response), needLoadConfig); });
            }

            // With a good state, the config and any stored files are loaded, or the send-consts
            // step is chosen when loading is not allowed. With a bad state, an open transport is
            // closed.
            if (State.StateIsOK)
            {
                if (startLoadingControllerConfig)
                {
                    if (!Instance.DisableAutoLoadConfig && _canLoadControllerConfig)
                    {
                        State.LoadingState = ControllerLoadingState.NeedLoadConfig;
                        if (!changedConnectionState && !State.PendingGetFeatures)
                        {
                            // иначе конфиг загрузится после получения списка возможностей
                            PutLoadConfigCommandToCommandsQueue(false, configLoadingStatus, ControllerRestartFlags.None);
                            if (Instance.StoreValuesConfig)
                                PutLoadValuesConfigCommandToCommandsQueue(false, configLoadingStatus, null);
                            if (Instance.StoreArchiveConfig)
                                PutLoadArchiveConfigCommandToCommandsQueue(false, configLoadingStatus, null);
                        }
                    }
                    else
                        ChangeStateToSendConsts();
                }
                else
                {
                    if (State.LoadingState == ControllerLoadingState.NeedCheckNewConfig || State.LoadingState == ControllerLoadingState.NeedConnection)
                        ChangeStateToSendConsts();
                }
            }
            else if (_connectionManager.Connected)
            {
                // The latched disconnect request is cleared first, so that ProcessCommands does
                // not disconnect a second time.
                this.CacheAndFlags.NeedToDisconnect = false;
                _connectionManager.Disconnect(ConnectionDisconnectReason.ControllerNotConnected);
            }

            // Only a driver that has just become eligible asks the manager to reconsider which
            // driver is current.
            if (_canBeCurrentDriver)
                _manager.ChangeDriverIfNeed();

            // Clears the manager's flag that suppresses the switch message once this driver has
            // become eligible.
            if (changedCanBeMainRedIcon && _manager.DontShowSwitchMessage)
            {
                _manager.DontShowSwitchMessage = false;
            }

            OnConnectionStateUpdated();
        }

        /// <summary>
        /// Parses the JSON feature list. Protection holds only if the features pass the check and
        /// the last protection answer was OK. The disconnect alarm is toggled only when protection
        /// changes, using the error text. Loads are queued only when protection holds and the check
        /// had asked for a load.
        /// </summary>
        private void OnFeaturesReceived(string strData, bool needLoadConfig)
        {
            State.FeaturesData = JsonSerializerHlp.ReadFromString<ControllerFeaturesData>(strData);
            State.PendingGetFeatures = false;

            string errorText = "";
            var newProtection = _manager.ProxyFB.Config.FeaturesManager.CheckProgramFeatures(State.FeaturesData, ref errorText) && _protectionAnswerIsOK;
            State.ProtectionError = errorText;

            if (newProtection && !State.ProtectionIsOK)
                SetDisconnectEventState(null, EventInactive);
            else if (!newProtection && State.ProtectionIsOK)
                SetDisconnectEventState(State.ProtectionError, EventActive);
            // Stored after the comparisons above, which need the previous value.
            State.ProtectionIsOK = newProtection;

            if (newProtection && needLoadConfig)
            {
                PutLoadConfigCommandToCommandsQueue(false, ConfigLoadingStatus.ConfigDiffer, ControllerRestartFlags.None);
                if (Instance.StoreValuesConfig)
                    PutLoadValuesConfigCommandToCommandsQueue(false, ConfigLoadingStatus.ConfigDiffer, null);
                if (Instance.StoreArchiveConfig)
                    PutLoadArchiveConfigCommandToCommandsQueue(false, ConfigLoadingStatus.ConfigDiffer, null);
            }
        }

        public event EventHandler ConnectionStateUpdated;
        public void OnConnectionStateUpdated()
        {
            if (ConnectionStateUpdated != null)
                ConnectionStateUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Base check period in milliseconds. NeedCheckForConnection uses the larger of this and
        /// the read period; for example, a 30 s read period means a check every 30 s.
        /// </summary>
        protected virtual int CheckingConnectionInterval
        {
            get
            {
                return 10000;
            }
        }

        public bool UninterruptedlySendCheckStateCommand
        {
            get { return _uninterruptedlySendCheckStateCommand; }
            set { _uninterruptedlySendCheckStateCommand = value; }
        }

        public bool LastPacketEndedWithError
        {
            get { return _lastPacketEndedWithError; }
        }

        public DateTime TimeOfLastPacketError
        {
            get { return _timeOfLastPacketError; }
            set { _timeOfLastPacketError = value; }
        }


        public ControllerState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Checked in order: an explicit request, the NeedCheckNewConfig state (which triggers on
        /// every pass), the 100 ms uninterrupted mode, then the regular interval.
        /// </summary>
        private bool NeedCheckForConnection
        {
            get
            {
                if (_needToCheckConnection)
                    return true;

                if ( State.LoadingState == ControllerLoadingState.NeedCheckNewConfig)
                    return true;

                if (_uninterruptedlySendCheckStateCommand && (DateTime.UtcNow - _lastCheckForConnection) >= TimeSpan.FromMilliseconds(100))
                    return true;
                if ((DateTime.UtcNow - _lastCheckForConnection) >= TimeSpan.FromMilliseconds(Math.Max(CheckingConnectionInterval, _readingManager.ReadPeriod.TotalMilliseconds)))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// The time is stamped and the flag cleared only after RunCommand returns. If it throws,
        /// the check is due again on the next pass.
        /// </summary>
        private bool CheckForConnectionIfNeed()
        {
            if (!NeedCheckForConnection)
                return false;

            var command = CreateSetConnectionCommand(this);
            RunCommand(command);
            _lastCheckForConnection = DateTime.UtcNow;
            _needToCheckConnection = false;
            return true;
        }

        protected abstract CheckConnectionCommand CreateSetConnectionCommand(ControllerDriver driver);

        private bool SendDebugerCommandIfNeed()
        {
            if (!_manager.NeedToSendDebugerCommand)
                return false;

            RunCommand(_manager.GetNextDebugerCommand());
            return true;
        }

        private bool SendDebugerStateCheckIfNeed()
        {
            if (!_manager.NeedToSendCheckDebugersStateCommand)
                return false;

            RunCommand(_manager.CreateCheckDebugersStateCommand());
            return true;
        }

        private bool SendWriteCommandIfNeed()
        {
            if (!_manager.NeedToSendWriteCommand)
                return false;

            RunCommand(_manager.GetNextWriteCommand());
            return true;
        }

        /// <summary>
        /// A null command from the reading manager marks the end of a read cycle. It is reported as
        /// EndReadingCycle and false is returned, so lower-priority work can run.
        /// </summary>
        private bool SendReadDataCommandIfNeed(bool forceReading)
        {
            if (!_readingManager.NeedToSendReadDataCommand)
                return false;

            var readDataCommand = _readingManager.GetNextReadDataCommand(forceReading);
            if (readDataCommand == null)
            {
                _manager.OnDriverStageChanged(this, EControllerDriverStage.EndReadingCycle);
                return false;
            }

            RunCommand(readDataCommand);

            return true;
        }

        /// <summary>
        /// A pending redundant state wins. The ignore-failure flag is taken only when no state is
        /// pending, and it is cleared even when the manager has no IgnoreFailureGlobalPin, in which
        /// case nothing is written.
        /// </summary>
        private bool SendWriteRedundantStateCommandIfNeed()
        {
            RedundantState state;
            lock (_lockForRedundantStateAndIgnoreFailure)
            {
                state = _redundantState;
                _redundantState = null;
            }

            if (state != null)
                RunCommand(new WriteRedundantStateCommand(state, this, _manager.CurrentPinAddressType));
            else
            {
                bool? ignoreFailure;
                lock (_lockForRedundantStateAndIgnoreFailure)
                {
                    ignoreFailure = _ignoreFailure;
                    _ignoreFailure = null;
                }
                
                if (ignoreFailure != null && _manager.IgnoreFailureGlobalPin != null)
                    RunCommand(new WriteRedundantStateCommand(ignoreFailure.Value, this, _manager.CurrentPinAddressType));
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// An immediate sync skips the period check. Otherwise the period is the larger of
        /// TimeSyncPeriod and the read period; for example, 60 s and 120 s give 120 s. The stamp
        /// and the immediate flag are reset before the firmware check, so a skipped sync still
        /// waits a full period.
        /// </summary>
        private bool SendTimeSyncCommandIfNeed()
        {
            var syncTime = _immediateSyncTime;
            if (syncTime == TimeSyncMethod.None)
            {
                if (DateTime.UtcNow - _lastTimeSync < TimeSpan.FromSeconds(Math.Max(Instance.TimeSyncPeriod, _readingManager.ReadPeriod.TotalSeconds)))
                    return false;
            }
            _lastTimeSync = DateTime.UtcNow;
            _immediateSyncTime = TimeSyncMethod.None;
            if (syncTime == TimeSyncMethod.None)
                syncTime = _syncTimeMethod;

            // Older firmware gets no command when the method is None; newer firmware gets a
            // TimeSyncCommand even then.
            if (State.ControllerProgramVersion < 0x100013F && syncTime == TimeSyncMethod.None)
                return false;

            RunCommand(new TimeSyncCommand(this, syncTime));
            return true;
        }

        private bool SendReadArchiveCommandIfNeed()
        {
            if (!_readingManager.NeedToSendReadArchiveCommand)
                return false;

            RunCommand(_readingManager.CreateReadArchiveCommand());
            return true;
        }

        private bool SendReadModuleFaultIfNeed()
        {
            if (!FaultManager.NeedToSendCommand)
                return false;

            RunCommand(FaultManager.GetNextCommand());
            return true;
        }

        /// <summary>
        /// The first ID is taken under the lock, with the current ConfigDiffer flag, and the
        /// command runs outside the lock.
        /// </summary>
        private bool SendWriteFBConfigIfNeed()
        {
            ControllerCommand command = null;
            lock (_writinqFBConfigIDs)
            {
                if (_writinqFBConfigIDs.Count > 0)
                {
                    command = new WriteFBConfigCommand(this, _writinqFBConfigIDs.First.Value, State.ConfigDiffer);
                    _writinqFBConfigIDs.RemoveFirst();
                }
            }

            if (command == null)
                return false;

            RunCommand(command);

            return true;
        }

        /// <summary>
        /// Loads are limited only when redundancy is on and this is the current driver. They wait
        /// while the other driver needs to load or check a config, or, once it is connected, while
        /// it has queued files or a config or exec load that has not completed and does not disable
        /// hot restart.
        /// </summary>
        private bool CanLoadNewConfig
        {
            get
            {
                if (_manager.UseRedundancy && IsCurrentDriver)
                {
                    if (OtherDriver.State.LoadingState == ControllerLoadingState.NeedLoadConfig ||
                        OtherDriver.State.LoadingState == ControllerLoadingState.NeedCheckNewConfig)
                        return false;
                    
                    if(OtherDriver.State.LoadingState != ControllerLoadingState.NeedConnection)
                        if (OtherDriver.PendingLoadConfigCommand.CommandState != CommandState.Completed && !OtherDriver.PendingLoadConfigCommand.DisableHotRestart || 
                            OtherDriver.PendingLoadExecCommand.CommandState != CommandState.Completed && !OtherDriver.PendingLoadExecCommand.DisableHotRestart || 
                            OtherDriver._pendingLoadFileCommands.Count > 0)
                            return false;
                }

                return true;
            }
        }

        /// <summary>
        /// With redundancy and a healthy other driver, the send-consts step is skipped and the
        /// state goes straight to Ready. Otherwise CreateNewCommand writes the consts later.
        /// </summary>
        private void ChangeStateToSendConsts()
        {
            if (_manager.UseRedundancy && OtherDriver.State.StateIsOK)
                State.LoadingState = ControllerLoadingState.Ready;
            else
                State.LoadingState = ControllerLoadingState.NeedSendConsts;
        }

        /// <summary>
        /// Starts at most one command per call, in the order below. It returns true once a command
        /// has been started. False means there is nothing to send, and ProcessCommands then
        /// disconnects.
        /// </summary>
        private bool CreateNewCommand()
        {
            // The RT config ID is set only when the state is good, the config matches, the
            // computer is in master mode and loading is allowed.
            if (State.StateIsOK && !State.ConfigDiffer && _manager.CompInMasterMode && _canLoadControllerConfig && SendSetRTConfigIdCommandIfNeed())
                return true;
            if (CheckForConnectionIfNeed())
                return true;

            // если контроллер не может запуститься из-за отсутствия feature, то загружаем пока только исполняемый файл
            if (!State.ProtectionIsOK && State.ConnectionAlive
                && CanLoadNewConfig
                && _manager.CompInMasterMode && ExecPendingCommandIfNeed(PendingLoadExecCommand))
                return true;

            // Nothing beyond this point is sent without a live link and master mode.
            if (!State.ConnectionAlive)
                return false;

            if (!_manager.CompInMasterMode)
                return false;

            var getDataCommand = GetNextGetDataCommand();
            if (getDataCommand != null && ExecPendingCommandIfNeed(getDataCommand))
                return true;

            // внешняя команда выполняется, если ее приоритет выше приоритета внутренних
            if (IsCurrentDriver && State.StartError == ControllerStartError.Good)
            {
                // When the priorities are equal, internal work runs first.
                var externalCommandPriority = _manager.GetExternalCommandPriority(this);
                var internalCommandPriority = InternalMaxCommandPriorityToSend;
                if (externalCommandPriority > internalCommandPriority)
                {
                    var command = _manager.GetNextExternalCommand(this);

                    RunCommand(command);
                    return true;
                }
            }

            if (SendTimeSyncCommandIfNeed())
                return true;

            // Order inside: queued files, then the executable, then the config.
            if (CanLoadNewConfig)
            {
                var loadFileCommand = GetNextLoadFileCommand();
                if (loadFileCommand != null && ExecPendingCommandIfNeed(loadFileCommand))
                    return true;

                if (ExecPendingCommandIfNeed(PendingLoadExecCommand))
                    return true;

                if (ExecPendingCommandIfNeed(PendingLoadConfigCommand))
                    return true;
            }

            // далее идут все команды, которые мы отправляем контроллеру только после полного старта, при успешном подключении к нему.

            if (State.StartError != ControllerStartError.Good || !State.ProtectionIsOK)
                return false;
                        
            // The periodic file checks run at most once per _checkFilesTimeout each. They send the
            // current local file with CheckConfig status and without a restart.
            if (SendCheckValuesFileIfNeed())
                return true;

            if (SendCheckArchiveConfigFileIfNeed())
                return true;

            var uploadCommand = GetNextUploadCommand();
            if (uploadCommand != null && ExecPendingCommandIfNeed(uploadCommand))
                return true;

            if (SendCheckArchiveConfigFileIfNeed())
                return true;

            getDataCommand = GetNextGetDataCommand();
            if (getDataCommand != null && ExecPendingCommandIfNeed(getDataCommand))
                return true;

            // While the config differs, later work continues only if parameters are addressed by
            // ID on both the controller and the instance.
            if (State.ConfigDiffer && (!State.CanAccessParamsByID || !Instance.SaveParamsID))
                return false;


            // если форсинг, то можно не спрашивать модуль об ошибках
            if ((!IsCurrentDriver || !_readingManager.ForceReading) && SendReadModuleFaultIfNeed())
                return true;

            // Redundant state and FB config writes are also sent by the non-current driver;
            // everything below this is sent only by the current driver.
            if (SendWriteRedundantStateCommandIfNeed())
                return true;

            if (SendWriteFBConfigIfNeed())
                return true;

            // если это не текущий контроллер, то больше ничего и посылать не нужно: нет команд дебаггера, записи, чтения и тд
            if (!IsCurrentDriver)
                return false;

            // The consts are written through ProxyFB without using a command slot, and the state
            // is set to Ready first, so the pass goes on to the next steps.
            if (State.LoadingState == ControllerLoadingState.NeedSendConsts)
            {
                State.LoadingState = ControllerLoadingState.Ready;
                _manager.ProxyFB.WriteConstsToController();
            }

            // Forced reading goes ahead of debugger commands and writes.
            if (_readingManager.ForceReading && SendReadDataCommandIfNeed(true))
                return true;

            if (!State.ConfigDiffer && SendDebugerCommandIfNeed())
                return true;

            if (!State.ConfigDiffer && SendDebugerStateCheckIfNeed())
                return true;

            if (SendWriteCommandIfNeed())
                return true;

            if (SendReadDataCommandIfNeed(false))
                return true;

            if (SendReadArchiveCommandIfNeed())
                return true;

            // Reached only when nothing was started. It counts as one completed read cycle.
            OnReadCycleCompleted();
            return false;
        }

        // вычисляет максимальный приоритет команды, которую нужно передать
        public int MaxCommandPriorityToSend
        {
            // External priority counts only for the current driver; any other driver reports
            // internal work only.
            get
            {
                int externalCommandPriority = IsCurrentDriver ? _manager.GetExternalCommandPriority(this) : 0;
                var internalCommandPriority = InternalMaxCommandPriorityToSend;

                return Math.Max(internalCommandPriority, externalCommandPriority);
            }
        }

        /// <summary>
        /// Must mirror the order in CreateNewCommand, since external commands are compared against
        /// this value. ReadyForStart means created but not yet started. While a new config is awaited,
        /// only a connection check counts.
        /// </summary>
        private int InternalMaxCommandPriorityToSend
        {
            get
            {
                if (PendingLoadExecCommand.CommandState == CommandState.ReadyForStart)
                    return CommandPriority.LoadExecCommand;
                if (CanLoadNewConfig)
                {
                    if (PendingLoadConfigCommand.CommandState == CommandState.ReadyForStart)
                        return CommandPriority.LoadConfigCommand;

                    lock (_pendingLoadFileCommands)
                        if (_pendingLoadFileCommands.Count > 0)
                            return CommandPriority.LoadFileCommand;
                }

                // While waiting for a connection or a new config, this returns 0 unless a check is
                // due, so any positive external priority wins.
                if (State.LoadingState == ControllerLoadingState.NeedCheckNewConfig || State.LoadingState == ControllerLoadingState.NeedConnection)
                {
                    if (NeedCheckForConnection)
                        return CommandPriority.CheckConnectionCommand;
                    return 0;
                }

                if (_redundantState != null || _ignoreFailure != null)
                    return CommandPriority.RedundantStateCommand;

                lock (_pendingGetDataCommands)
                    if (_pendingGetDataCommands.Count > 0)
                        return CommandPriority.GetDataCommand;

                lock (_pendingUploadCommands)
                    if (_pendingUploadCommands.Count > 0)
                        return CommandPriority.UploadCommand;


                lock (_writinqFBConfigIDs)
                    if (_writinqFBConfigIDs.Count > 0)
                        return CommandPriority.WriteFBConfigCommand;


                if (State.LoadingState == ControllerLoadingState.NeedSendConsts)
                    return CommandPriority.SendConstsCommand;

                if (_manager.NeedToSendDebugerCommand)
                    return CommandPriority.DebuggerCommand;

                if (_manager.NeedToSendWriteCommand)
                    return CommandPriority.WriteCommand;

                if (_readingManager.NeedToSendReadDataCommand)
                    return CommandPriority.ReadDataCommand;

                if (_readingManager.NeedToSendReadArchiveCommand)
                    return CommandPriority.ReadArchiveCommand;


                return 0;
            }
        }

        /// <summary>
        /// Returns true while there is work in progress or more to do. It returns false when
        /// disposed, or when a connection closed or none was requested. Passes longer than 10 ms
        /// are traced.
        /// </summary>
        public bool ProcessCommands()
        {
            if (_disposed)
                return false;
            if (_suspended)
            {
                OnSuspended();
                return true;
            }

            var timer = new HighPerformanceTimer();
            timer.Start();
            FaultManager.CheckForStartNewReading();

            // The connected flag is cached before processing, for use by the connection request
            // logic.
            CacheAndFlags.Connected = _connectionManager.Connected;

            var connectionType = CacheAndFlags.GetRequestConnection();

            bool commandContinuing = ProcessCommand();
            bool retValue = commandContinuing;
            if (_connectionManager.Connected)
            {
                // Latches the disconnect request. It stays set until a disconnect actually
                // happens, even if the ConnectionManager stops asking.
                if (!CacheAndFlags.NeedToDisconnect && _connectionManager.NeedToDisconnect(_commandProcessor))
                    CacheAndFlags.NeedToDisconnect = true;

                // Disconnects only when no command is running and either a disconnect was
                // requested or CreateNewCommand found nothing to send. Example: the last read just
                // finished and the queues are empty, so the link is closed as ComandsQueueIsEmpty.
                bool needDisconnect = !commandContinuing && (CacheAndFlags.NeedToDisconnect || !CreateNewCommand());
                if (needDisconnect)
                {
                    _connectionManager.Disconnect(CacheAndFlags.NeedToDisconnect ? ConnectionDisconnectReason.NeedToDisconnect : ConnectionDisconnectReason.ComandsQueueIsEmpty);
                    CacheAndFlags.NeedToDisconnect = false;
                }
                else
                    retValue = true;
            }
            else
            {
                // если коннекта нет, но он нужен, то добавим его в очередь
                if (connectionType == RequestConnectionType.None)
                {
                    // With no pending request but a ConnectionManager that needs a link, a queued
                    // connection request is made.
                    if (_connectionManager.NeedToConnect)
                        connectionType = RequestConnectionType.AddToQueue;
                }

                if (connectionType != RequestConnectionType.None)
                {
                    try
                    {
                        _connectionManager.Connect(connectionType);
                    }
                    catch (Exception)
                    {
                        // A failed connect moves a live driver to the disconnected state before
                        // the exception is rethrown to the caller.
                        if (State.ConnectionAlive)
                        {
                            GoToDisconnectedState();
                        }
                        throw;
                    }

                    retValue = true;
                }
            }

            var timeMs = (int)timer.DurationInterval.TotalMilliseconds;
            if (timeMs > 10)
            {
                _logger.TraceIfEnabled("ControllerDriver: ProcessCommands", "End " + timeMs);
            }

            return retValue;
        }

        /// <summary>
        /// Always raises the alarm and resets the loading state. ConnectionStateUpdated is raised
        /// only when the link had been alive.
        /// </summary>
        public void GoToDisconnectedState()
        {
            SetDisconnectEventState("Нет соединения с узлом", EventActive);
            State.LoadingState = ControllerLoadingState.NeedConnection;
            if (State.ConnectionAlive)
            {
                State.ConnectionAlive = false;
                OnConnectionStateUpdated();
            }
        }

        /// <summary>
        /// With redundancy, the per-driver condition is always set. The common no-connection alarm
        /// is raised only when the other driver is also not OK, and it is always cleared. A raised
        /// alarm on the current driver also marks its outputs NotConnected.
        /// </summary>
        internal void SetDisconnectEventState(string message, EventStatus status)
        {
            bool warning = status == EventActive;

            if (_manager.UseRedundancy)
            {
                SetEventState(MainDriverNoConnectionCondition, message, status);
                if ((warning && !OtherDriver.State.StateIsOK) || !warning)
                    _manager.SetEventState(NoConnectionCondition, "Нет соединения с узлом", status, DateTime.UtcNow);
            }
            else
                _manager.SetEventState(NoConnectionCondition, message, status, DateTime.UtcNow);

            if (warning && IsCurrentDriver)
                _manager.ProxyFB.SetQualityOnPouts(OpcQuality.NotConnected);
        }

        /// <summary>
        /// Only the reserve driver changes the code. The three main-driver codes map to their
        /// reserve counterparts, and any other code is increased by one; for example,
        /// StartErrorCondition becomes the code after it.
        /// </summary>
        public void CorrectConditions(ref ESysConditions conditions)
        {
            if (!IsMainDriver)
            {
                if (conditions == MainDriverNoConnectionCondition)
                    conditions = ReservDriverNoConnectionCondition;
                else if (conditions == MainDriverFailureCondition)
                    conditions = ReservDriverFailureCondition;
                else if (conditions == MainDriverStateCondition)
                    conditions = ReservDriverStateCondition;
                else
                    conditions += 1;
            }
        }

        public string CorrectMessage(string message)
        {
            return _name + message;
        }

        /// <summary>
        /// Ignored when there is no alarm manager. Codes are corrected only when redundancy is on.
        /// </summary>
        public void SetEventState(ESysConditions conditions, string message, EventStatus status)
        {
            if (_manager.AlarmManager == null)
                return;

            if (_manager.UseRedundancy)
                CorrectConditions(ref conditions);

            _manager.AlarmManager.OnSystemConditionTimed(
                conditions, _manager.ControllerID, message, 
                status, DateTime.UtcNow, _manager.ObjectStateId, IsMainDriver);
        }

        /// <summary>
        /// After this, ProcessCommands returns false at once.
        /// </summary>
        public virtual void Dispose()
        {
            _logger.TraceIfEnabled("Dispose", "Dispose.");
            _connectionManager.Dispose();
            _disposed = true;
        }

        /// <summary>
        /// Resets per-connection state and recreates the queues. The load placeholders are made by
        /// CreateNotUsedInstance in the Completed state, so ExecPendingCommandIfNeed does not run them.
        /// </summary>
        public virtual void Initialize()
        {
            _lastCheckForConnection = DateTime.MinValue;
            _needToCheckConnection = false;
            _canBeCurrentDriver = false;

            lock (_lockForRedundantStateAndIgnoreFailure)
            {
                _ignoreFailure = null;
                _redundantState = null;
            }

            _lastTimeSync = DateTime.MinValue;
            _uninterruptedlySendCheckStateCommand = false;
            _lastPacketEndedWithError = false;
            _timeOfLastPacketError = DateTime.MinValue;
            _immediateSyncTime = TimeSyncMethod.None;
            _needSetRTConfigId = false;

            // New lists replace the old ones, so any queued files, data requests, uploads and FB
            // config writes are dropped.
            _writinqFBConfigIDs = new LinkedList<int>();

            _pendingLoadConfigCommand = (LoadConfigCommand)ControllerCommand.CreateNotUsedInstance(typeof(LoadConfigCommand));
            _pendingLoadExecCommand = (LoadExecFileCommand)ControllerCommand.CreateNotUsedInstance(typeof(LoadExecFileCommand));
            _pendingLoadFileCommands = new LinkedList<LoadFileCommand>();
            _pendingGetDataCommands = new LinkedList<GetDataCommand>();
            _pendingUploadCommands = new LinkedList<UploadCommand>();
        }


        /// <summary>
        /// True when the last connection check found no answer.
        /// </summary>
        public bool Fault
        {
            get { return !State.ConnectionAlive; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Picks the main or the reserve copy of the binary config, depending on which driver this
        /// is.
        /// </summary>
        public byte[] ConfigBytes
        {
            get { return (IsMainDriver ? _manager.BinaryConfig.MainConfig : _manager.BinaryConfig.ReservConfig); }
        }

        public ControllerConfig Config
        {
            get { return ProxyFB.Config; }
        }

        public IProjectHlp Project
        {
            get { return ProxyFB.Project; }
        }

        public ControllerInstance Instance
        {
            get { return _controllerInstance; }
        }

        public LoadConfigCommand PendingLoadConfigCommand
        {
            get { return _pendingLoadConfigCommand; }
        }

        public LoadExecFileCommand PendingLoadExecCommand
        {
            get { return _pendingLoadExecCommand; }
        }

        public virtual bool SuppportVariableResponseLen
        {
            get { return false; }
        }

        public ModuleFaultManager FaultManager
        {
            get { return _faultManager; }
        }

        public LoggerHlp Logger
        {
            get { return _logger; }
        }

        public ControllerLoadOptions ControllerLoadOptions
        {
            get { return _controllerLoadOptions; }
            set { _controllerLoadOptions = value; }
        }

        public int ReadingCycle
        {
            get { return _readingCycle; }
        }

        public TimeSyncMethod ImmediateSyncTime
        {
            get { return _immediateSyncTime; }
            set { _immediateSyncTime = value; }
        }

        public ConnectionManager ConnectionManager
        {
            get { return _connectionManager; }
        }

        /// <summary>
        /// True while either load slot is not Completed, including a command that is ready but not
        /// yet started.
        /// </summary>
        public bool ExecutingLoadCommand
        {
            get
            {
                return PendingLoadExecCommand.CommandState != CommandState.Completed ||
                    PendingLoadConfigCommand.CommandState != CommandState.Completed;
            }
        }

        public bool Suspended
        {
            get { return _suspended; }
            set { _suspended = value; }
        }

        uint _sessionCode = 0;
        // ответ защиты на последнюю проверку связи (CheckConnectionCommand)
        bool _protectionAnswerIsOK;
        /// <summary>
        /// Generated once, on first read, from a cryptographic random source. A random draw of 0
        /// leaves the code unset, so the next read draws again.
        /// </summary>
        public uint SessionCode
        {
            get
            {
                if (_sessionCode == 0)
                {
                    byte[] buffer = new byte[sizeof(UInt32)];
                    using (var random = RandomNumberGenerator.Create())
                        random.GetBytes(buffer);
                    _sessionCode = BitConverter.ToUInt32(buffer, 0);
                }
                return _sessionCode;
            }
        }

        public bool IgnoreConnectionErrors => Instance.IgnoreConnectionErrors;

        /// <summary>
        /// False for an empty or null path. Otherwise the answer comes from
        /// LoadExecFileCommand.IsDirExists.
        /// </summary>
        public bool CanUpdateProgram(string pathToDir)
        {
            if (string.IsNullOrEmpty(pathToDir))
                return false;
            return LoadExecFileCommand.IsDirExists(pathToDir);
        }

        protected virtual LoadConfigCommand CreateLoadConfigCommand(bool forceReloading, ConfigLoadingStatus status)
        {
            return new LoadConfigCommand(this, forceReloading, status);
        }

        protected virtual LoadExecFileCommand CreateLoadExecFileCommand(bool forceReloading, ConfigLoadingStatus status, String pathToDir)
        {
            // The new exec load starts in the WaitUntilRestarted state.
            return new LoadExecFileCommand(this, forceReloading, status, LoadCommand.State.WaitUntilRestarted, pathToDir);
        }

        /// <summary>
        /// Runs only commands in the ReadyForStart state. If RunCommand throws, the error is traced
        /// and the command is marked Completed, so the slot frees up and the command is not
        /// retried.
        /// </summary>
        private bool ExecPendingCommandIfNeed(ControllerCommand command)
        {
            if (command.CommandState != CommandState.ReadyForStart)
                return false;

            try
            {
                RunCommand(command);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                command.CommandState = CommandState.Completed;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A request is dropped while the previous config load has not completed, including one
        /// that has not started yet. The restart flags are applied to the new command.
        /// </summary>
        public void PutLoadConfigCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status, ControllerRestartFlags restartFlags)
        {
            if (PendingLoadConfigCommand.CommandState != CommandState.Completed)
                return;
            if (!_canLoadControllerConfig)
                return;

            _pendingLoadConfigCommand = CreateLoadConfigCommand(forceReloading, status);
            PendingLoadConfigCommand.RestartFlags = restartFlags;
        }

        /// <summary>
        /// If any load is pending, the options are ORed into the load options and true is returned;
        /// otherwise nothing is stored. The lock covers the file list only.
        /// </summary>
        public bool RequestLoadCommandRestartAction(ControllerLoadOptions options)
        {
            lock (_pendingLoadFileCommands)
            {
                if (PendingLoadExecCommand.CommandState == CommandState.ReadyForStart || PendingLoadConfigCommand.CommandState == CommandState.ReadyForStart || _pendingLoadFileCommands.Count > 0)
                {
                    _controllerLoadOptions |= options;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Unlike the config load, this does not check whether config loading is allowed.
        /// </summary>
        public void PutLoadExecFileCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status, ControllerRestartFlags restartFlags, String pathToDir = null)
        {
            if (PendingLoadExecCommand.CommandState != CommandState.Completed)
                return;

            _pendingLoadExecCommand = CreateLoadExecFileCommand(forceReloading, status, pathToDir);
            PendingLoadExecCommand.RestartFlags = restartFlags;
        }

        /// <summary>
        /// Removes and returns the oldest entry under the lock, or null when the list is empty.
        /// </summary>
        private LoadFileCommand GetNextLoadFileCommand()
        {
            lock (_pendingLoadFileCommands)
            {
                if (_pendingLoadFileCommands.Count == 0)
                    return null;

                var result = _pendingLoadFileCommands.First.Value;
                _pendingLoadFileCommands.RemoveFirst();
                return result;
            }
        }

        private GetDataCommand GetNextGetDataCommand()
        {
            lock (_pendingGetDataCommands)
            {
                if (_pendingGetDataCommands.Count == 0)
                    return null;

                var result = _pendingGetDataCommands.First.Value;
                _pendingGetDataCommands.RemoveFirst();
                return result;
            }
        }

        private UploadCommand GetNextUploadCommand()
        {
            lock (_pendingUploadCommands)
            {
                if (_pendingUploadCommands.Count == 0)
                    return null;

                var result = _pendingUploadCommands.First.Value;
                _pendingUploadCommands.RemoveFirst();
                return result;
            }
        }

        /// <summary>
        /// Example: with files A, B and C queued, a new command whose ControllerFile equals B's
        /// CommandID takes B's place, so the order stays A, new B, C.
        /// </summary>
        public void PutLoadFileCommandToCommandsQueue(LoadFileCommand command)
        {
            lock (_pendingLoadFileCommands)
            {
                for (var node = _pendingLoadFileCommands.First; node != null; node = node.Next)
                {
                    // если команда для этого файла уже есть в очереди, заменяем ее новой на том же месте
                    if (node.Value.CommandID == command.ControllerFile)
                    {
                        _pendingLoadFileCommands.AddBefore(node, command);
                        _pendingLoadFileCommands.Remove(node);
                        return;
                    }
                }

                _pendingLoadFileCommands.AddLast(command);
            }
        }

        /// <summary>
        /// The command runs in CreateNewCommand, which calls the callback with the finished
        /// command.
        /// </summary>
        public void PutGetDataCommandToCommandsQueue(GetDataRequestType requestType, Action<GetDataCommand> completed, int responseSize = -1, byte[] request = null)
        {
            lock (_pendingGetDataCommands)
            {
                _pendingGetDataCommands.AddLast(new GetDataCommand(this, requestType, completed, responseSize, request));
            }
        }

        /// <summary>
        /// The command is returned so the caller can follow it. The callback receives the uploaded
        /// data as a Stream.
        /// </summary>
        public UploadCommand PutUploadCommandToCommandsQueue(String controllerFile, Action<Stream> completed)
        {
            lock (_pendingUploadCommands)
            {
                var command = new UploadCommand(this, controllerFile, completed);
                _pendingUploadCommands.AddLast(command);
                return command;
            }
        }


        /// <summary>
        /// The values config is rebuilt from the tree item on each check and run directly, without
        /// the queue.
        /// </summary>
        private bool SendCheckValuesFileIfNeed()
        {
            if (!Instance.StoreValuesConfig)
                return false;
            if ((DateTime.UtcNow - _lastCheckValuesFile) < _checkFilesTimeout)
                return false;

            _lastCheckValuesFile = DateTime.UtcNow;

            var valuesConfig = new ControllerValuesConfig(ProxyFB.ControllerTreeItem.ValuesConfig, Manager);
            valuesConfig.StoreConfig();
            LoadFileCommand command = new LoadFileCommand(this, valuesConfig.Config, "values.bin",
                       LoadFileCommand.Options.DontRunRestartCommand,
                       ValuesConfigFileType, ConfigLoadingStatus.CheckConfig);

            RunCommand(command);

            return true;
        }

        private bool SendCheckArchiveConfigFileIfNeed()
        {
            if (!Instance.StoreArchiveConfig)
                return false;
            if ((DateTime.UtcNow - _lastCheckArchiveConfigFile) < _checkFilesTimeout)
                return false;

            _lastCheckArchiveConfigFile = DateTime.UtcNow;

            var archiveConfig = new ControllerArchiveConfig(ProxyFB.ControllerTreeItem, Manager);
            LoadFileCommand command = new LoadArchiveConfigCommand(this, archiveConfig.Config,
                       LoadFileCommand.Options.DontRunRestartCommand,
                       ValuesConfigFileType, ConfigLoadingStatus.CheckConfig);

            RunCommand(command);

            return true;
        }

        /// <summary>
        /// Builds and stores the values config when none is given. forceReloading selects
        /// Options.None, otherwise Options.Normal. Queuing through
        /// PutLoadFileCommandToCommandsQueue replaces an earlier request for the same file.
        /// </summary>
        public void PutLoadValuesConfigCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status, ControllerValuesConfig valuesConfig = null)
        {
            if (valuesConfig == null)
            {
                valuesConfig = new ControllerValuesConfig(ProxyFB.ControllerTreeItem.ValuesConfig, Manager);
                valuesConfig.StoreConfig();
            }

            LoadFileCommand command = new LoadFileCommand(this, valuesConfig.Config, "values.bin",
                       forceReloading ? LoadFileCommand.Options.None : LoadFileCommand.Options.Normal,
                       ValuesConfigFileType, status);

            PutLoadFileCommandToCommandsQueue(command);
        }

        public void PutLoadArchiveConfigCommandToCommandsQueue(bool forceReloading, ConfigLoadingStatus status, ControllerArchiveConfig archiveConfig = null)
        {
            if (archiveConfig == null)
                archiveConfig = new ControllerArchiveConfig(ProxyFB.ControllerTreeItem, Manager);

            LoadFileCommand command = new LoadArchiveConfigCommand(this, archiveConfig.Config,
                       forceReloading ? LoadFileCommand.Options.None : LoadFileCommand.Options.Normal,
                       ValuesConfigFileType, status);

            PutLoadFileCommandToCommandsQueue(command);
        }

        /// <summary>
        /// One-shot flag, cleared before the firmware check, so older firmware drops the request
        /// for good.
        /// </summary>
        private bool SendSetRTConfigIdCommandIfNeed()
        {
            if (!_needSetRTConfigId)
                return false;

            _needSetRTConfigId = false;

            if (State.ControllerProgramVersion < 0x100013D)
                return false;

            RunCommand(new SetRTConfigIdCommand(this));
            return true;
        }
        internal void PutSetRTConfigIdCommandToCommandsQueue()
        {
            _needSetRTConfigId = true;
        }

        /// <summary>
        /// Ignored when config loading is not allowed. An ID already queued is not added twice.
        /// </summary>
        internal void PutWriteFBConfigCommandToCommandsQueue(int itemID)
        {
            if (!_canLoadControllerConfig)
                return;

            lock (_writinqFBConfigIDs)
            {
                if (!_writinqFBConfigIDs.Contains(itemID))
                    _writinqFBConfigIDs.AddLast(itemID);
            }
        }

        /// <summary>
        /// Linear search under the lock; returns null when no queued command has this ID.
        /// </summary>
        public LoadFileCommand GetLoadFileCommand(String commandID)
        {
            lock (_pendingLoadFileCommands)
            {
                foreach (var node in _pendingLoadFileCommands)
                {
                    if (node.CommandID == commandID)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Incremented on each pass where CreateNewCommand finds nothing to send, and exposed as
        /// ReadingCycle.
        /// </summary>
        private int _readingCycle = 0;
        public void OnReadCycleCompleted()
        {
            _readingCycle += 1;
        }

        /// <summary>
        /// Entry point for the worker interface; it runs one ProcessCommands pass.
        /// </summary>
        public bool Update()
        {
            return ProcessCommands();
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Converts the response bytes to upper-case hex with no separators; for example, bytes 0A
        /// and FF become "0AFF".
        /// </summary>
        public void RequestActivationCode(Action<string> callback)
        {
            PutGetDataCommandToCommandsQueue(GetDataRequestType.gdrtGetSystemInfoKey, (result) =>
            {
                callback(BitConverter.ToString(result.Response).Replace("-", ""));
            });
        }

        /// <summary>
        /// Reads the key file as ASCII text and queues it as a load file that uses the restart
        /// command, with file type 0 and UserLoading status.
        /// </summary>
        public void SendActivationKeyFile(string file)
        {
            string keyFileContents;
            using (var sr = new StreamReader(file, System.Text.ASCIIEncoding.ASCII))
            {
                keyFileContents = sr.ReadToEnd();
            }
            var stream = new MemoryStream(System.Text.ASCIIEncoding.ASCII.GetBytes(keyFileContents));
            PutLoadFileCommandToCommandsQueue(new LoadFileCommand(this, stream, "mplc.key",
                LoadFileCommand.Options.UseRestartCommand,0,ConfigLoadingStatus.UserLoading));
        }
    }
}
