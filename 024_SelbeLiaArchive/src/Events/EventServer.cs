/*
 * Holds one archive provider per event-archiving DB connector, plus the worker that serves read
 * requests. Init starts the server in Design. GeneralInitializationBeforeRuntime builds a provider
 * for each connector, registers statistics and switches to Runtime, and StartRuntime then starts
 * the providers. GeneralDeninitializationAfterRuntime returns to Design and tears the providers
 * down. Writes and acknowledgements go to a provider's writer and are refused in Design. Reads go
 * through QueryData, which creates an EventProvider in a 50 ms cycle on first use; every State
 * change calls Reset, so the next query builds a new worker for the new mode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio;
using SelbeLia.Config;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Archive.Events.Statistics;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Archive.Events.Requests;
using SelbeLia.Services;
using SelbeLia.RT;
using AlvaVio.Library;
using SelbeLia.RT.Statistic;
using SelbeLia.Standalone;

using SelbeLiaLib;

namespace SelbeLia.Archive.Events
{
    public class EventServer : IRequestProcessor, IDisposable
    {
        /// <summary>
        /// Design vs Runtime decides how GetProvider finds providers, whether writes are allowed
        /// and which manager gets the read cycle.
        /// </summary>
        public enum States
        {
            Design,
            Runtime,
        }

        //----------------------------------------------------------------------
        public class Request
        {
            /// <summary>
            /// Both fields are read from XML attributes when Process parses a request string.
            /// </summary>
            [XmlAttribute]
            public RequestType Type;
            [XmlAttribute]
            public int ItemID;
        }
        public enum RequestType
        {
            GetEventArchiveProviderId,
        }

        //----------------------------------------------------------------------
        private States _state;
        private IProjectHlp _project;
        private SystemStatistics _statistics;
        private EventProvider _provider;
        
        /// <summary>
        /// Filled only by GeneralInitializationBeforeRuntime and keyed by connector ID; emptied on
        /// deinitialization.
        /// </summary>
        private readonly Dictionary<int, DBProviderBase> _providerById = new Dictionary<int, DBProviderBase>();

        /// <summary>
        /// Creates a server and runs Init on it.
        /// </summary>
        public static EventServer New(IProjectHlp project)
        {
            EventServer server = new EventServer();
            server.Init(project);
            return server;
        }

        public States State
        {
            get
            {
                return _state;
            }
            set
            {
                // Assigning the current value does nothing; any real change runs Reset before the
                // new value is stored.
                if (_state == value)
                    return;
                Reset();
                _state = value;
            }
        }

        private void Init(IProjectHlp project)
        {
            _project = project;
            // _state already defaults to Design, the first enum value, so this assignment returns
            // early; the explicit Reset below is what runs.
            State = States.Design;
            _statistics = new SystemStatistics(this);
            Reset();
        }

        public IProjectHlp Project { get { return _project; } }

        public List<ITreeObjectHlp> Connectors
        {
            get
            {
                // In design mode, or when the archive server/client feature is on, connectors come
                // from the project system tree; otherwise they come from the runtime system host.
                // Either way only DB connectors with UseForEventArchiving are returned.
                if (ProgramFeatures.UseArchiveServerOrClient || _project.DesignMode)
                {
                    return _project.SystemTreeRootItem.FilterChilds(treeObject =>
                        treeObject.ObjectType == EObjectType.otDBConnector &&
                        ((DBConnectorHlp)treeObject).Settings.UseForEventArchiving,
                        TreeItemMask.TreeItem, false);
                }
                else
                {
                    return _project.RTSystemHost.FilterChilds(treeObject =>
                        treeObject.ObjectType == EObjectType.otDBConnector && 
                        ((DBConnectorHlp)treeObject).Settings.UseForEventArchiving,
                        TreeItemMask.TreeItem, false);
                }
            }
        }

        public SystemStatistics Statistics
        {
            get
            {
                return _statistics;
            }
        }

        public DBProviderBase GetProvider(int providerID)
        {
            // In Runtime only the providers built at initialization are used, and an unknown ID
            // throws. Otherwise each call builds a new provider from the connector and stores
            // nothing.
            if (State == States.Runtime)
            {
                DBProviderBase value;
                if (!_providerById.TryGetValue(providerID, out value))
                    throw new Exception("_state == State.Runtime && !_providerById.TryGetValue(providerID, out value)");
                return value;
            }

            //в дизайн-мод и статистике просто создаем, т.к. объект не будет записывать и трекать
            DBConnectorHlp connector = _project.SafeItemByID(providerID) as DBConnectorHlp;
            if (connector == null)
                throw new Exception("if (connector == null)");

            return DBProviderBase.New(connector);
        }

        public List<DBProviderBase> AllProviders
        {
            get
            {
                // Returns a copy, so callers can iterate it while the dictionary changes.
                return new List<DBProviderBase>(_providerById.Values);
            }
        }

        public void GeneralInitializationBeforeRuntime()
        {
            // Assignment by indexer means that a repeated connector ID replaces the earlier
            // provider.
            foreach (ITreeObjectHlp connIoi in Connectors)
            {
                DBConnectorHlp connector = (DBConnectorHlp)connIoi;

                DBProviderBase provider = DBProviderBase.New(connector);
                provider.CreateWriterAndTracking();
                provider.Runtime = true;

                _providerById[connector.ID] = provider;
            }

            RTManager.Instance.GetService<IStatisticService>()
                .RegisterStatisticHolder(_statistics);

            // State is switched last; its Reset drops any read worker that was created while in
            // Design.
            State = States.Runtime;
        }

        public void CreateCleaners()
        {
            // The cleaning manager and its cycle are created only when a provider on this computer
            // exists, and that one manager is shared by all such providers.
            CleaningManager cleaningManager = null;

            foreach (DBProviderBase provider in _providerById.Values)
            {
                if (provider.InCurrentComputer)
                {
                    if (cleaningManager == null)
                    {
                        cleaningManager = CleaningManager.New(_project);
                        cleaningManager.CreateAndAddCycle();
                    }
                    cleaningManager.AddProviderForCleaning(provider);
                }
            }
        }

        public void GeneralDeninitializationAfterRuntime()
        {
            // Switching to Design first makes writes and acknowledgements refuse before the
            // providers lose their writers.
            State = States.Design;
            foreach (DBProviderBase provider in _providerById.Values)
            {
                provider.RemoveWriterAndTrackingAndCleaner();
                provider.GeneralDeninitializationAfterRuntime();
            }
            _providerById.Clear();
        }

        public void AppendEvent(int providerID, EventData eventData)
        {
            // Throws in Design; in Runtime GetProvider throws on an unknown ID, and a provider
            // with no writer quietly drops the event.
            if (State == States.Design)
                throw new Exception("Запись сообщений в архив возможно только в режиме исполнения.");

            EventWriterBase eventWriter = GetProvider(providerID).Writer;
            if (eventWriter != null)
                eventWriter.Append(eventData);
        }

        public EventEnumerator CreateEnumerator(ITreeItemHlp item, EventFilterData filter, bool inverse)
        {
            return EventEnumerator.New(item, filter, inverse, this);
        }
        public EventCacheEnumerator CreateCacheEnumerator(ITreeItemHlp item, EventFilterData filter, EventFilterData excludefilter, bool inverse)
        {
            return EventCacheEnumerator.New(item, filter, excludefilter, inverse, _project.AlarmManager);
        }

        /// <summary>
        /// Goes through GetProvider, so it uses the stored provider in Runtime and a freshly built
        /// one in Design.
        /// </summary>
        public OneSourceEnumeratorBase CreateOneSourceEnumerator(int providerID, EventFilterData filter, bool inverse, ITreeItemHlp currentItem)
        {
            return GetProvider(providerID).CreateOneSourceEnumerator(filter, inverse, currentItem);
        }

        public void AckEvents(int providerID, SelbeLia.Interfaces.EventID[] eventIDs, string comment)
        {
            if (State == States.Design)
                throw new Exception("Квитирование сообщений в архиве возможно только в режиме исполнения.");

            EventWriterBase eventWriter = GetProvider(providerID).Writer;
            if (eventWriter != null)
                eventWriter.AckEvents(eventIDs, comment);
        }

        /// <summary>
        /// Used both to register the read cycle and to remove it in Reset.
        /// </summary>
        private string StandaloneCycleID = "EventServerCycle";

        /// <summary>
        /// Shared by all servers; EventProvider uses it as the per-enumerator portion size.
        /// </summary>
        public static int MessagePortion = 100;

        public void UpdateProviders()
        {
            // Each call creates a new worker and cycle. In Runtime the cycle goes to the RTManager
            // cycles, otherwise to the standalone manager under the same ID.
            _provider = new EventProvider(this);
            RTCycle cycle = new RTCycle(TimeSpan.FromMilliseconds(50), TimeSpan.Zero, "Сервер сообщений : " + StandaloneCycleID);
            _provider.RTCycle = cycle;
            cycle.AddWorker(_provider);
            if (State == States.Runtime)
                RTManager.Instance.RTCycles.AddCycle(cycle, StandaloneCycleID);
            else
                StandaloneManager.Instance.Cycles.AddCycle(cycle, StandaloneCycleID);
        }

        public void QueryData(EventRequest requestBase)
        {
            // After Dispose the request is only logged and gets no state change.
            if (_disposed)
            {
                TimedTrace.WriteTimed("Объект EventServer уже уничтожен. Запрос - " + requestBase);
                return;
            }
            try
            {
                if (_provider == null) 
                    UpdateProviders();
                // The request is marked Waiting before it is staged, and any exception is logged
                // rather than thrown to the caller.
                requestBase.SetState(EventRequestState.Waiting);
                _provider.AddRequest(requestBase);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        public void StopAllRequests(string sender)
        {
            // Does nothing before the first query has created the worker.
            if (_provider != null) 
                _provider.ClearRequests(sender);
        }
        public void Reset()
        {
            // Removes the standalone read cycle and drops the worker, so the next QueryData builds
            // a new one.
            StandaloneManager.Instance.Cycles.RemoveCycle(StandaloneCycleID);
            _provider = null;
        }

        public string Process(IProjectHlp project, string request)
        {
            // Only GetEventArchiveProviderId is answered, with the item's provider ID as a string;
            // any other type gets an empty string.
            Request requestClass = XmlSerializerCache.LoadFromString<Request>(request);
            switch (requestClass.Type)
            {
                case RequestType.GetEventArchiveProviderId:
                    return project.ItemByID(requestClass.ItemID).EventArchiveProviderId.ToString();
                default:
                    return string.Empty;
            }
        }
        private bool _disposed;
        public void Dispose()
        {
            // The flag makes later QueryData calls ignore their requests.
            _disposed = true;
            Reset();
        }

        public void StartRuntime()
        {
            //сначала запускаем циклы
            foreach (DBProviderBase provider in AllProviders)
            {
                provider.StartRuntime();
            }

            //потом ждем окончания инициализации, т.к. без циклов все стартанет последовательно
            foreach (DBProviderBase provider in AllProviders)
            {
                provider.WaitWhileInitialized();
            }
        }
    }
}
