/*
 * Creates, initialises and holds the runtime parts of an event-archive database provider for one
 * database connector. The static New factory picks the concrete provider from the connector's
 * provider type and calls Init, which caches the project, alarm manager, connector ID and
 * statistics. Runtime setup is lazy: InitRuntimeByRequestIfNeed runs the subclass's
 * GeneralInitializationBeforeRuntime at most once per success, guarded by a non-blocking lock.
 * CreateWriterAndTracking must run before StartRuntime and WaitWhileInitialized, because both use
 * the tracking object it creates and registers as a runtime cycle alongside the writer.
 */
using System;
using System.Threading;
using AlvaVio.Library;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Archive.Events.Firebird;
using SelbeLia.Archive.Events.MSSQL;
using SelbeLia.Archive.Events.Oracle;
using SelbeLia.Archive.Events.Settings;
using SelbeLia.Archive.Events.Statistics;
using SelbeLia.Common;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.RT;
using SelbeLiaLib;

namespace SelbeLia.Archive.Events
{
    public abstract class DBProviderBase
    {
        public const string ConnectionStateCategory = "SelbeLia.Archive.Events.DBProviderBase:ConnectionState";

        private IProjectHlp _project;
        protected ConnectionStateTracker _connectionState = new ConnectionStateTracker();

        // RT state
        EventWriterBase _writer;
        ProviderTrackingBase _tracking;
        bool _runtimeInitialized;

        /// <summary>
        /// Lock used only with Monitor.TryEnter, so callers never block waiting for another
        /// thread's initialisation.
        /// </summary>
        readonly object _initilizationSynchronizationObject = new object();
        ProviderStatistics _statistic;
        /// <summary>
        /// Set when GeneralInitializationBeforeRuntime throws and cleared on the next success; it
        /// lets concurrent callers and WaitWhileInitialized see that initialisation failed.
        /// </summary>
        Exception _lastInitException;
        AlarmManagerHlp _alarmManager;
        /// <summary>
        /// Fixed per instance: these values are readonly and exposed only through the getter
        /// properties further down.
        /// </summary>
        readonly int _timeoutReadEventCommand = 180;
        readonly int _timeoutUpdateEventCommand = 1200;
        readonly int _timeoutAllActiveEventCommand = 180;
        readonly int _timeoutGetNewEventCommand = 180;
        readonly int _timeoutRemoveDataByTimeCommand = 3600;
        readonly int _timeoutRemoveChangesByTimeCommand = 3600;
        readonly int _timeoutAckEventCommand = 1200;


        protected DBProviderBase()
        {
        }


        /// <summary>
        /// Any provider type other than MSSQL, Oracle or Firebird throws before an instance is
        /// created. Init runs after construction, so overrides of the virtual Init see a fully
        /// constructed object.
        /// </summary>
        public static DBProviderBase New(DBConnectorHlp connector)
        {
            DBProviderBase provider;
            switch (connector.Provider)
            {
                case EProviderType.ptMSSQL:
                    provider = new MSSQLEventProvider();
                    break;

                case EProviderType.ptOracle:
                    provider = new OracleEventProvider();
                    break;

                case EProviderType.ptFirebird:
                    provider = new FirebirdEventProvider();
                    break;

                default:
                    throw new Exception("БД коннектор " + connector.Name + " не поддерживается для хранения сообщений");
            }

            provider.Init(connector);
            return provider;
        }

        /// <summary>
        /// _connector must be assigned first, because the following lines read it through the
        /// Connector property.
        /// </summary>
        protected virtual void Init(DBConnectorHlp connector)
        {
            _connector = connector;
            _project = Connector.Project;
            _alarmManager = _project.AlarmManager;
            _connectorID = Connector.ID;
            _statistic = new ProviderStatistics(this);
            _connectionErrorMessage = string.Format("({0}) Архивирование сообщений: нет связи с БД", Connector.DisplayName);
        }

        /// <summary>
        /// Copies RecreateObjectsMode from Settings, which is re-read from the project on every
        /// access.
        /// </summary>
        protected void InitManager(DBObjectManager manager)
        {
            manager.RecreateObjectsMode = Settings.RecreateObjectsMode;
        }

        /// <summary>
        /// Returns true once initialised. If this thread takes the lock it runs initialisation,
        /// storing and rethrowing any exception. If another thread holds it, the call returns at
        /// once: false while that attempt is in progress with no earlier error, or
        /// RepeatLastErrorException when the last attempt failed. Example: thread A is initialising
        /// and _lastInitException is null, so thread B gets false without waiting.
        /// </summary>
        public bool InitRuntimeByRequestIfNeed()
        {
            if (_runtimeInitialized)
                return true;

            if (Monitor.TryEnter(_initilizationSynchronizationObject))
            {
                try
                {
                    GeneralInitializationBeforeRuntime();

                    _lastInitException = null;
                    _runtimeInitialized = true;
                }
                catch (Exception e)
                {
                    _lastInitException = e;
                    // The failure is recorded before rethrowing, so callers that fail TryEnter
                    // meanwhile raise RepeatLastErrorException instead of returning false.
                    throw;
                }
                finally
                {
                    Monitor.Exit(_initilizationSynchronizationObject);
                }
            }
            else
            {
                if (_lastInitException != null)
                    throw new RepeatLastErrorException();
            }

            return _runtimeInitialized;
        }

        public EventWriterBase Writer
        {
            get { return _writer; }
        }

        public IProjectHlp Project
        {
            get { return _project; }
        }

        public string ProjectName
        {
            get { return _project.DisplayName; }
        }

        protected string _connectionErrorMessage;

        public string ConnectorName
        {
            get { return _connector.Name; }
        }

        protected DBConnectorHlp _connector;

        public DBConnectorHlp Connector
        {
            get { return _connector; }
        }

        public int ID
        {
            get { return Connector.ID; }
        }

        public bool InCurrentComputer
        {
            get { return _connector.InCurrentComputer; }
        }

        /// <summary>
        /// Does nothing when the project has no current computer, leaving Writer and Tracking null.
        /// Each created object has its cycle added to the shared RTManager cycle list under its own
        /// CycleID.
        /// </summary>
        public void CreateWriterAndTracking()
        {
            var currentComputer = _project.CurrentComputer;
            if (currentComputer == null) return;
            var currentCompID = currentComputer.ID;

            var cycles = RTManager.Instance.RTCycles;

            _writer = CreateWriter(currentCompID);
            cycles.AddCycle(_writer.CreateCycle(), _writer.CycleID);

            _tracking = CreateTracking(currentCompID);
            cycles.AddCycle(_tracking.CreateCycle(), _tracking.CycleID);
        }

        /// <summary>
        /// Only drops the references; the cycles added in CreateWriterAndTracking stay in the
        /// RTManager cycle list.
        /// </summary>
        public void RemoveWriterAndTrackingAndCleaner()
        {
            _writer = null;
            _tracking = null;
            _cleaner = null;
        }

        #region Enter/Exit

        #region Init()

        bool _Runtime = false;

        public bool Runtime
        {
            get
            {
                return _Runtime;
            }
            set
            {
                _Runtime = value;
            }
        }

        #endregion

        #region General Init

        protected abstract ProviderTrackingBase CreateTracking(int currentCompID);

        protected abstract EventWriterBase CreateWriter(int currentCompID);

        public abstract void GeneralInitializationBeforeRuntime();

        public abstract void GeneralDeninitializationAfterRuntime();

        public abstract DBObjectManager ObjectManager
        {
            get;
        }

        /// <summary>
        /// Creates a cleaner without storing it; the Cleaner property is set separately by callers.
        /// </summary>
        public abstract CleanerBase CreateCleaner();

        public abstract OneSourceEnumeratorBase CreateOneSourceEnumerator(EventFilterData filter, bool inverse, ITreeItemHlp currentItem);

        public virtual ProviderSettings CreateDefaultSettings()
        {
            return DBProviderSettings.New(_connector);
        }

        /// <summary>
        /// Built from the project settings on every read, not cached. The cast throws
        /// InvalidCastException if the settings stored for this connector ID are not
        /// DBProviderSettings.
        /// </summary>
        public DBProviderSettings Settings
        {
            get
            {
                return (DBProviderSettings)EventArchiveSettings.New(_connector.Project).GetProviderSettingsBy(_connector.ID);
            }
        }

        #endregion

        #region AlarmManager

        public AlarmManagerHlp AlarmManager
        {
            get { return _alarmManager; }
        }

        #endregion

        #region Runtime Init

        #region Items

        public int ConnectorID
        {
            get { return _connectorID; }
        }
        int _connectorID;

        public int TimeoutReadEventCommand
        {
            get { return _timeoutReadEventCommand; }
        }

        public int TimeoutUpdateEventCommand
        {
            get { return _timeoutUpdateEventCommand; }
        }

        public int TimeoutAllActiveEventCommand
        {
            get { return _timeoutAllActiveEventCommand; }
        }

        public int TimeoutGetNewEventCommand
        {
            get { return _timeoutGetNewEventCommand; }
        }

        public int TimeoutRemoveDataByTimeCommand
        {
            get { return _timeoutRemoveDataByTimeCommand; }
        }

        public int TimeoutRemoveChangesByTimeCommand
        {
            get { return _timeoutRemoveChangesByTimeCommand; }
        }

        public int TimeoutAckEventCommand
        {
            get { return _timeoutAckEventCommand; }
        }

        #region listeners

        public ProviderStatistics Statistic
        {
            get { return _statistic; }
        }

        public ProviderTrackingBase Tracking
        {
            get { return _tracking; }
        }

        public CleanerBase Cleaner
        {
            get { return _cleaner; }
            set { _cleaner = value; }
        }
        CleanerBase _cleaner;

        #endregion listeners

        /// <summary>
        /// Starts only the tracking cycle; the writer's cycle is not started here.
        /// </summary>
        public void StartRuntime()
        {
            _tracking.RTCycle.Start();
        }

        /// <summary>
        /// Polls for up to five minutes until tracking reports the alarm manager initialised or an
        /// initialisation error is recorded. On timeout it only writes a trace line and returns
        /// normally, so callers cannot tell success from timeout.
        /// </summary>
        public void WaitWhileInitialized()
        {
            if (!AlvaVio.Library.Utils.WaitForCondition(() => _tracking.AlarmManagerInited || _lastInitException != null, TimeSpan.FromMinutes(5)))
                TimedTrace.WriteTimed("!!!Ошибка инициализации " + _connector.Name);
        }
        #endregion

        #region AlarmManagerInited
        private bool AlarmManagerInited()
        {
            return _tracking.AlarmManagerInited || _lastInitException != null;
        }
        #endregion
        #endregion

        #endregion
    }
}
