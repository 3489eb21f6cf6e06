/*
 * Abstract base for an archive data provider that a worker cycle drives by calling Update
 * repeatedly. Update starts the provider once parameters exist and initializes their cache times.
 * It then erases archives queued for clearing, moves queued real-time values from each pin's layer
 * 0 into the higher layers through StoreParameterValue, and serves up to two queued read requests
 * by filling cache layers from GetValues. CleanupData runs on a separate cycle and removes values
 * older than each layer's maximum duration or in excess of the overflow budget. The shared queues
 * and lists (_parameters, _writeQueue with _writeCount, _requests, _parametersToClear) are each
 * guarded by a lock on the collection itself, so callers on other threads can feed them.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Common.Logging;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Events;
using SelbeLiaLib;

namespace SelbeLia.Archive.Data.Providers
{
    /// <summary>
    /// Derived providers supply storage through the virtual hooks (GetValues, StoreParameterValue,
    /// CleanupParamData, UpdateItemStatistic and others), which here do nothing or return empty,
    /// zero or default results.
    /// </summary>
    public abstract class DataProviderBase : IWorker, IWorkerWithControl
    {
        public static readonly TimeSpan CyclePeriod = TimeSpan.FromMilliseconds(50);
        public static readonly TimeSpan CyclePeriodDisconnected = TimeSpan.FromMinutes(5);

        public const int TimeoutCleanupParamData = 3600;
        public const int TimeoutReadData = 180;
        public const int TimeoutStoreData = 1200;
        public const int TimeoutInitData = 180;
        /// <summary>
        /// Upper bound on values removed per CleanupParamData call in CleanupData; a pin whose last
        /// cleanup reached this many values is revisited in every first cleanup pass, since it may
        /// still hold more.
        /// </summary>
        public const int CleanupValuesCount = 10000;
        /// <summary>
        /// In the hourly full pass, pins whose known value count is below this (that is, zero) are
        /// skipped.
        /// </summary>
        public const int MinValuesToClean = 1;

        /// <summary>
        /// Category key passed to TimedTrace with every logged exception and checked before logging
        /// store failures.
        /// </summary>
        public const string ConnectionStateCategory = "SelbeLia.Archive.Data.Providers.DataProviderBase:ConnectionState";

        protected readonly DataServer _server;

        /// <summary>
        /// Set by Update right after the first Start call, so Start and PrepareParameters run once
        /// per instance.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Filled from GetProjectID on the first start, using the server's project name.
        /// </summary>
        protected int _projectID;
        private RTCycle _rtCycle = null;
        /// <summary>
        /// Cleared by AddParameter and set once InitParameters finds no pin left to initialize;
        /// request processing and cleanup wait for it.
        /// </summary>
        private bool _parametersInited;

        protected int _id;
        private string _name;

        private bool _canStoreMultipleLayers;

        /// <summary>
        /// Counters for reads, writes and cleanups, plus overflow data that StopWrite and
        /// CleanupData use.
        /// </summary>
        protected DataProviderStatistics _statistics;
        private readonly LoggerHlp _logger;
        /// <summary>
        /// Separate logger under the cleanup category, so cleanup traces can be enabled apart from
        /// the provider log.
        /// </summary>
        protected readonly LoggerHlp _loggerCleanup;
        /// <summary>
        /// Throttles: pins are refreshed at most once a minute, and the full cleanup pass over all
        /// pins runs at most once every 60 minutes.
        /// </summary>
        private DateTime _lastUpdatePins = DateTime.UtcNow;
        private TimeSpan _updatePinsPeriod = TimeSpan.FromMinutes(1);
        private TimeSpan _removeAllPinsPeriod = TimeSpan.FromMinutes(60);

        /// <summary>
        /// Reset at the start of each ProcessCache and set when the real-time layer reports more
        /// data than one region; protected, so derived classes can read it after a write.
        /// </summary>
        protected bool _hasMoreData = false;

        public abstract DataProviderSettings CreateDefaultSettings();

        #region Таблица параметров/ Запросы 

        public const int COMFileDataProviderID = -1;
        public const int MemoryDataProviderID = -2;

        /// <summary>
        /// Per pin, the number of layer-0 writes since it was queued; a zero count means the pin is
        /// not in _writeQueue. Both collections change only under a lock on _writeQueue, which
        /// keeps each pin in the queue at most once.
        /// </summary>
        Dictionary<PinCache, int> _writeCount = new Dictionary<PinCache, int>();
        Queue<PinCache> _writeQueue = new Queue<PinCache>();

        /// <summary>
        /// FIFO of pending read requests; AddRequest can replace an entry in place when the request
        /// ID matches.
        /// </summary>
        private LinkedList<DataRequestBase> _requests = new LinkedList<DataRequestBase>();

        private List<PinCache> _parameters = new List<PinCache>();
        /// <summary>
        /// Array snapshot of _parameters handed out by Parameters.
        /// </summary>
        private PinCache[] _parametersArray;

        /// <summary>
        /// Pins left out of overflow cleanup after a recount showed their count barely moved;
        /// entries are added here and never removed.
        /// </summary>
        private List<PinCache> _ignoreParametersInClean = new List<PinCache>();

        private DateTime _lastUpdateStatistics;

        private ConnectionStateTracker _connectionState = new ConnectionStateTracker();

        /// <summary>
        /// Archive handles whose stored data must be erased; filled by ClearArchiveContentForItem
        /// and drained by ClearParamData during Update.
        /// </summary>
        private readonly LinkedList<IArchiveItemHandle> _parametersToClear = new LinkedList<IArchiveItemHandle>();

        /// <summary>
        /// Starts at MinValue, so the first CleanupData call also runs the full pass.
        /// </summary>
        private DateTime _lastCleanAllParameters = DateTime.MinValue;

        public abstract DBObjectManager ObjectManager { get; }

        #endregion

        /// <summary>
        /// The statistics object receives this provider. The second logger's name is the provider
        /// name with a cleanup prefix.
        /// </summary>
        public DataProviderBase(DataServer server, string name)
        {
            _name = name;
            _server = server;
            _statistics = new DataProviderStatistics(this);
            _logger = new LoggerHlp(_name, LogCategories.DP);
            _loggerCleanup = new LoggerHlp("Очистка " + _name, LogCategories.CLEANUP);
        }

        /// <summary>
        /// Returns a cached array copy of the pin list, rebuilt only when its length differs from
        /// the list count, so repeated calls reuse one array.
        /// </summary>
        public PinCache[] Parameters
        {
            get
            {
                lock (_parameters)
                {
                    if (_parametersArray == null || _parametersArray.Length != _parameters.Count)
                    {
                        _parametersArray = _parameters.ToArray();
                    }
                    return _parametersArray;
                }
            }
        }

        /// <summary>
        /// Имеются ли активные подключения
        /// </summary>
        public virtual bool ExistsActiveConnection
        {
            // With the default true, write errors in ProcessCache and DoStoreParameterValues are
            // logged and swallowed instead of being rethrown.
            get { return true; }
        }

        /// <summary>
        /// Название поставщика данных
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Количество текущих запросов на чтение архивных данных
        /// </summary>
        public int RequestsCount
        {
            get
            {
                lock (_requests)
                {
                    return _requests.Count;
                }
            }
        }

        /// <summary>
        /// Количество параметров в запросе на чтение архивных данных
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public int GetItemsCountInRequest(DataRequestBase request)
        {
            // A request may span pins of several providers; only items whose memory cache entry
            // names this provider are counted.
            int count = 0;
            foreach (IArchiveItemHandle itemHandle in request.ArchiveItems)
            {
                if (_server.MemoryCache[itemHandle].Provider == this)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Цикл поставщика данных
        /// </summary>
        public RTCycle RTCycle
        {
            // AddRequest and ProcessCache call SkipWaitingEndOfCycle on this cycle so new work is
            // picked up without waiting out the cycle pause.
            get { return _rtCycle; }
            set { _rtCycle = value; }
        }

        /// <summary>
        /// Запущен ли поставщик данных
        /// </summary>
        public bool Started
        {
            get { return _started; }
        }


        /// <summary>
        /// Проинициализированы ли параметры
        /// </summary>
        public bool ParametersInited
        {
            get { return _parametersInited; }
            set { _parametersInited = value; }
        }

        /// <summary>
        /// Идентификатор поставщика данных
        /// </summary>
        public int Id => _id;

        /// <summary>
        /// Минимум точности время 
        /// </summary>
        public virtual TimeSpan TimePrecision
        {
            // Base providers report no time granularity.
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// Добавить запрос
        /// </summary>
        /// <param name="requestID">Идентификатор запроса</param>
        /// <param name="request">Запрос</param>
        public virtual void AddRequest(string requestID, DataRequestBase request)
        {
            // A request with a known ID replaces the pending one at the same queue position, and
            // the old one is marked Removed. For example, with queue [A, B], a new request
            // carrying B's ID gives [A, B'] instead of appending. A null ID always appends.
            lock (_requests)
            {
                bool replaced = false;
                if (requestID != null)
                {
                    for (var node = _requests.First; node != null; node = node.Next)
                    {
                        if (node.Value.RequestID == requestID)
                        {
                            node.Value.SetState(DataRequestBase.RequestState.Removed);
                            node.Value = request;
                            replaced = true;
                            break;
                        }
                    }
                }
                if (!replaced)
                {
                    _requests.AddLast(request);
                }
            }

            // Wake the provider cycle so the new request is handled without waiting for the rest
            // of the current pause.
            if (_rtCycle != null)
            {
                _rtCycle.SkipWaitingEndOfCycle();
            }
        }

        /// <summary>
        /// Очистить запросы
        /// </summary>
        public void ClearRequests()
        {
            lock (_requests)
            {
                // Requests are marked Removed before the list is emptied, so whoever holds a
                // request sees that it will not complete.
                foreach (var request in _requests)
                {
                    request.SetState(DataRequestBase.RequestState.Removed);
                }
                _requests.Clear();
            }
        }

        /// <summary>
        /// Является ли текущий сервер основным (относительно источника данных)
        /// </summary>
        public virtual bool MainArchiveComputer
        {
            // When false, PrepareParameters is never called and CleanupData does not refresh
            // statistics.
            get { return false; }
        }

        /// <summary>
        /// Runs one provider step and returns true if any work was done, which lets the cycle
        /// decide whether to wait.
        /// </summary>
        public bool Update()
        {
            try
            {
                bool worked = false;
                lock (_parameters)
                {
                    // With no pins, the provider counts as initialized and is not started. Start
                    // is deferred until the first parameter is added.
                    if (_parameters.Count == 0)
                    {
                        if (!_parametersInited)
                        {
                            _parametersInited = true;
                        }
                        return false;
                    }
                }
                // Refreshes pin state, throttled to once per _updatePinsPeriod.
                UpdateParameters();

                // First step with parameters: start the provider, resolve the project ID and, on
                // the main archive computer, prepare parameters.
                if (!Started)
                {
                    worked = true;
                    Start();
                    _projectID = GetProjectID(_server.ProjectName);

                    try
                    {
                        if (MainArchiveComputer)
                        {
                            PrepareParameters();
                        }
                    }
                    catch (Exception e)
                    {
                        // A PrepareParameters failure is only logged; the provider is still marked
                        // started, so it is not retried.
                        TimedTrace.WriteException(this, ConnectionStateCategory, e);
                    }
                    _started = true;
                }

                if (InitParameters())
                {
                    worked = true;
                }

                // Erases archives queued by ClearArchiveContentForItem before writes and reads
                // run.
                ClearParamData(ref worked);

                if (CanExecuteWrite)
                {
                    if (ProcessCache())
                    {
                        worked = true;

                        // More cached data may be waiting, so the cycle skips its pause and runs
                        // again at once.
                        _rtCycle.SkipWaitingEndOfCycle();
                    }
                }

                // At most two requests per step, and none while reads are stopped or pins are
                // still uninitialized; the loop ends early when the queue is empty.
                for (int i = 0; !StopRead && ParametersInited && i < 2;)
                {
                    ++i;
                    if (!ProcessRequests())
                    {
                        break;
                    }
                    worked = true;
                }

                // Normal end of step lets the provider release its connection unforced; on any
                // exception the release is forced and the exception is rethrown to the cycle.
                ReleaseConnection(false);

                return worked;
            }
            catch (Exception)
            {
                ReleaseConnection(true);
                throw;
            }
        }

        protected virtual bool CanExecuteWrite
        {
            // Writes run unless StopWrite holds, which covers both overflow and the server-wide
            // stop.
            get { return !StopWrite; }
        }

        /// <summary>
        /// Подготовить параметры 
        /// </summary>
        public virtual void PrepareParameters()
        {

        }

        /// <summary>
        /// Takes the oldest request under the lock and processes it outside the lock, so AddRequest
        /// and ClearRequests are not blocked by storage reads. Each item belonging to this provider
        /// is handled on its own: a failure is logged and the other items go on. The request is
        /// then marked Completed with the number of items tried. Returns false only when the queue
        /// was empty.
        /// </summary>
        private bool ProcessRequests()
        {
            DataRequestBase request;
            lock (_requests)
            {
                if (_requests.Count == 0)
                {
                    return false;
                }

                request = _requests.First.Value;
                _requests.RemoveFirst();

                request.SetState(DataRequestBase.RequestState.Processing);
            }

            int prevCount = 0;
            foreach (var archiveItem in request.ArchiveItems)
            {
                try
                {
                    if (_server.MemoryCache[archiveItem].Provider != this)
                    {
                        continue;
                    }

                    ++prevCount;
                    ProcessRequestOnItem(request, archiveItem);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(this, ConnectionStateCategory, e, "Error in ProcessRequests  " + request);
                }
            }
            request.SetState(DataRequestBase.RequestState.Completed, prevCount);

            return true;
        }

        /// <summary>
        /// For non-updatable pins the stored times are read again first; a
        /// DataRequestItemsIntervals request needs nothing more. For a DataRequest the whole
        /// interval starts as unread, and layers are walked upward from the preferred one. Each
        /// cache layer read is given the unread intervals, and the loop ends once they are empty.
        /// On layers 1 and up, the remaining gaps are fetched from storage with GetValues, written
        /// into the pin cache, and then read again from the cache. Layer 0 is only ever read from
        /// the cache.
        /// </summary>
        protected virtual void ProcessRequestOnItem(DataRequestBase requestBase, IArchiveItemHandle archiveItem)
        {
            PinCache pinCache = _server.MemoryCache[archiveItem];
            if (!pinCache.Updatable)
            {
                ReadItemTimes(pinCache);
            }

            if (requestBase is DataRequestItemsIntervals)
            {
                return;
            }

            DataRequest request = (DataRequest)requestBase;

            IntervalsList unreaded = new IntervalsList(request.Interval);

            bool toleftpoint = request.Bounds;
            bool torightpoint = request.Bounds;
            int finded = 0;
            int totalPrevCount = 0;

            int maxValuesToRead = request.MaxValues;

            for (int layer = request.PrefferedLayer; layer < pinCache.CountLayers && !unreaded.IsEmpty; layer++)
            {
                // A preferred layer of -1 starts the walk there but skips it, so the walk
                // effectively begins at layer 0.
                if (layer == -1)
                {
                    continue;
                }

                CacheLayer cacheLayer = pinCache.GetLayer(layer);

                cacheLayer.Read(null, unreaded, 0, ref torightpoint, ref toleftpoint, false);

                if (unreaded.IsEmpty)
                {
                    break;
                }

                if (layer >= 1)
                {
                    // layers > 0 has no bounds point

                    foreach (Interval interval in unreaded.Intervals)
                    {
                        ++finded;

                        // Edge points are requested whenever the gap is narrower than the
                        // requested interval, so values bordering the gap are also fetched.
                        bool intervalWasChanged = (interval.Start != request.Interval.Start || interval.End != request.Interval.End);

                        _statistics.ReadCounter.OnBegin();
                        List<PinValue> prevVals;
                        Interval prevInterval;
                        try
                        {
                            prevVals = GetValues(archiveItem, request.Bounds || intervalWasChanged, layer, interval, maxValuesToRead);

                            _statistics.ReadCounter.OnEnd(prevVals.Count);
                        }
                        catch (Exception e)
                        {
                            _statistics.ReadCounter.OnEnd(0);
                            TimedTrace.WriteException(this, ConnectionStateCategory, e, archiveItem, request, layer, interval);
                            throw;
                        }

                        prevInterval = interval;
                        // With a value limit, the remaining budget shrinks by each fetch. Example:
                        // MaxValues 100, the first gap returns 60 (40 left) and the second returns
                        // 40 (0 left). If the last value is earlier than the gap end, the written
                        // interval is cut at that time, so the cache does not treat the rest of
                        // the gap as empty.
                        if (request.MaxValues > 0)
                        {
                            maxValuesToRead -= prevVals.Count;

                            // если считали по сокращенному интервалу
                            if (maxValuesToRead <= 0 && prevInterval.End > prevVals[prevVals.Count - 1].Time)
                            {
                                prevInterval.End = prevVals[prevVals.Count - 1].Time;
                            }
                        }

                        if (_logger.CachedEnabled)
                            _logger.Trace("ProcessRequestOnItem", "For request {0} ({1}) for {2} ({3}, layer {4}) : {5}", request.RequestID, request,
                                archiveItem,
                                interval, layer,
                                prevVals.GetArrayString(1000, "\n"));

                        // The cache layer stores the fetched values together with the interval
                        // they cover.
                        pinCache.Write(layer, prevInterval, prevVals.ToArray());
                        totalPrevCount += prevVals.Count;

                        if (request.MaxValues > 0 && maxValuesToRead <= 0)
                        {
                            break;
                        }
                    }

                    // Budget spent: stop walking layers as well, leaving the rest unread.
                    if (request.MaxValues > 0 && maxValuesToRead <= 0)
                    {
                        break;
                    }

                    // Edge flags are reset to the request setting because the previous read
                    // consumed them by reference.
                    toleftpoint = request.Bounds;
                    torightpoint = request.Bounds;

                    // цепляем крайние точки у интервалов слоя 0
                    cacheLayer.Read(null, unreaded, 0, ref torightpoint, ref toleftpoint, false);
                }
            }

            // Records the number of gaps fetched, the values read and what stayed unread.
            request.Statistics.OnEndItemProcessing(finded, totalPrevCount, unreaded);
        }

        protected virtual List<PinValue> GetValues(IArchiveItemHandle archiveItem, bool bounds, int layer,
            Interval interval, int maxValues)
        {
            // Base provider has no storage, so every gap reads as empty.
            return new List<PinValue>();
        }

        /// <summary>
        /// StartTransaction and EndTransaction bracket each ProcessCache write; EndTransaction runs
        /// in a finally block.
        /// </summary>
        protected virtual void StartTransaction()
        {

        }

        protected virtual void EndTransaction()
        {

        }

        /// <summary>
        /// Writes one queued pin per call and returns false when there was nothing to do. If the
        /// pin at the head is not yet initialized, the whole queue waits until InitParameter marks
        /// it. Its write count is zeroed on dequeue, so an OnWrite during processing queues it
        /// again.
        /// </summary>
        protected virtual bool ProcessCache()
        {
            _hasMoreData = false;
            PinCache cache;
            lock (_writeQueue)
            {
                if (_writeQueue.Count == 0)
                {
                    return false;
                }
                if (!_writeQueue.Peek().Inited)
                {
                    return false;
                }
                cache = _writeQueue.Dequeue();
                _writeCount[cache] = 0;
            }

            if (!cache.Updatable)
            {
                // A pin that became non-updatable is dropped from the queue without writing.
                return true;
            }

            // Release is unforced before the transaction opens.
            ReleaseConnection(false);
            StartTransaction();
            try
            {
                bool hasMoreData;
                // Takes the next region of real-time values to persist; a null region means
                // nothing is pending.
                LayerRegion region = cache.RTLayer.GetRegionToWrite(out hasMoreData);
                if (hasMoreData)
                {
                    _hasMoreData = true;
                }

                if (region == null)
                {
                    return true;
                }

                PinValue[] pinValues = region.ValuesAsArray;
                try
                {
                    // Hook to adjust the raw values in place before they are spread over layers.
                    CorrectValues(pinValues);

                    // Layer 1 is always filled. Higher layers are skipped when their server layer
                    // settings disable calculation. WriteToEnd puts into values what should be
                    // stored for that layer, and only non-empty results reach storage.
                    for (int layer = 1; layer < cache.CountLayers; layer++)
                    {
                        if (layer > 1 && _server.GetLayerSettings(layer).DisableCalc)
                        {
                            continue;
                        }
                        List<PinValue> values = new List<PinValue>();
                        cache.WriteToEnd(layer, pinValues, values);
                        if (values.Count > 0)
                        {
                            DoStoreParameterValues(cache.ArchiveItemHandle, layer, values);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Store failures are logged and swallowed while a connection exists; without
                    // one they propagate, and EndTransaction still runs.
                    TimedTrace.WriteException(this, ConnectionStateCategory, e, cache, region);
                    if (!ExistsActiveConnection)
                    {
                        throw;
                    }
                }
            }
            finally
            {
                EndTransaction();
            }

            lock (_writeQueue)
            {
                // If the real-time layer still has data and no OnWrite requeued the pin meanwhile,
                // it goes back to the end of the queue with a count of 1.
                if (cache.RTLayer.HasRegionToWrite && _writeCount[cache] == 0)
                {
                    _writeCount[cache] = 1;
                    _writeQueue.Enqueue(cache);
                }
            }
            return true;
        }

        /// <summary>
        /// Receives the region's values before they are spread over layers and stored.
        /// </summary>
        protected virtual void CorrectValues(PinValue[] values)
        {

        }

        /// <summary>
        /// Calls Update on every pin at most once per _updatePinsPeriod; each pin's failure is
        /// logged with its archive name and does not stop the others.
        /// </summary>
        protected void UpdateParameters()
        {
            if (DateTime.UtcNow - _lastUpdatePins < _updatePinsPeriod)
            {
                return;
            }
            _lastUpdatePins = DateTime.UtcNow;

            lock (_parameters)
            {
                foreach (PinCache cache in _parameters)
                {
                    try
                    {
                        cache.Update();
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(false, e, cache.ArchiveItemHandle.ArchiveName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when it attempted initialization. Pins that are not initialized or need
        /// their last time refreshed are collected under the lock and initialized outside it, so
        /// the slow reads do not block AddParameter. After the attempt, the whole list is checked
        /// again, and the flag is set only when every pin is clean. Otherwise the next Update tries
        /// again.
        /// </summary>
        protected bool InitParameters()
        {
            if (ParametersInited)
            {
                return false;
            }

            List<PinCache> prevParameters = new List<PinCache>();
            // Взять все параметры для которых нет значения FirstTime или LastTime
            lock (_parameters)
            {
                foreach (var parameter in _parameters)
                {
                    if (!parameter.Inited || parameter.RefreshLastTime)
                    {
                        prevParameters.Add(parameter);
                    }
                }
                if (prevParameters.Count == 0)
                {
                    _parametersInited = true;
                    return false;
                }
            }

            foreach (PinCache pin in prevParameters)
            {
                try
                {
                    InitParameter(pin);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(this, ConnectionStateCategory, e, pin);

                    // A non-updatable pin of the COM file provider that fails is removed from the
                    // list and marked with InitError, so a later AddParameter with reInit can add
                    // it back.
                    if (!pin.Updatable && this is COMFileDataProvider)
                    {
                        // хранить данные в COM-архиве теперь можно и не для всех параметров.
                        // если на запись дать запрос не выходит, то остается гарантированно запрашивать данные из COM-архива
                        lock (_parameters)
                        {
                            _parameters.Remove(pin);
                            pin.InitError = true;
                        }
                    }
                }
            }
            lock (_parameters)
            {
                bool badInited = false;
                foreach (var parameter in _parameters)
                {
                    if (!parameter.Inited || parameter.RefreshLastTime)
                    {
                        badInited = true;
                    }
                }

                if (!badInited)
                {
                    _parametersInited = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs UpdateStatistics at most once per statistics refresh period. The timestamp is
        /// updated even after a failure, so a failing refresh also waits a full period.
        /// </summary>
        private void DoUpdateStatistics()
        {
            if (_statistics == null)
                return;

            if (DateTime.UtcNow - _lastUpdateStatistics < _statistics.RefreshPeriod)
            {
                return;
            }

            try
            {
                _statistics.StatisticCounter.OnBegin();

                UpdateStatistics();

                _statistics.StatisticCounter.OnEnd(1);
            }
            catch (Exception e)
            {
                _statistics.StatisticCounter.OnEnd(0);
                TimedTrace.WriteException(this, ConnectionStateCategory, e);
            }

            _lastUpdateStatistics = DateTime.UtcNow;
        }

        /// <summary>
        /// Обновить статистику
        /// </summary>
        protected virtual void UpdateStatistics()
        {
            //Пустое тело
        }

        /// <summary>
        /// Called once from Update before the provider is marked started.
        /// </summary>
        protected virtual void Start()
        {
        }

        /// <summary>
        /// The argument is true when the step ended with an exception.
        /// </summary>
        protected virtual void ReleaseConnection(bool force)
        {
        }

        /// <summary>
        /// Used by cleanup: forced after each failed cleanup call, unforced at the end of
        /// CleanupData.
        /// </summary>
        protected virtual void ReleaseConnectionForCleanup(bool force)
        {
        }

        /// <summary>
        /// Получить идентификатор проекта
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public virtual int GetProjectID(string projectName)
        {
            // Base providers use project ID 1 whatever the name.
            return 1;
        }

        /// <summary>
        /// При изменении параметра
        /// </summary>
        /// <param name="cache">Кэш параметра</param>
        /// <param name="layer">Слой параметра</param>
        public void OnWrite(PinCache cache, int layer)
        {
            // Only real-time (layer 0) writes to updatable pins queue persistence. Example: three
            // writes before the next ProcessCache raise the count to 1, 2 and 3, but only the
            // first queues the pin.
            if (layer != 0)
                return;

            if (!cache.Updatable)
                return;

// ReSharper disable MonitorEnterIsNotUsed
            lock (_writeQueue)
// ReSharper restore MonitorEnterIsNotUsed
            {
                if (!_writeCount.ContainsKey(cache))
                {
                    _writeCount.Add(cache, 0);
                }
                int prev = _writeCount[cache];
                _writeCount[cache] = prev + 1;
                if (prev == 0)
                {
                    _writeQueue.Enqueue(cache);
                }
            }
        }

        protected virtual void StoreParameterValue(IArchiveItemHandle archiveItem, int layer, List<PinValue> value)
        {
        }

        /// <summary>
        /// Receives the number of values stored and their first and last times after each
        /// successful store.
        /// </summary>
        protected virtual void UpdateItemTimes(IArchiveItemHandle archiveItem, int addedCount, DateTime? firstTime, DateTime? lastTime)
        {

        }

        /// <summary>
        /// Inited is set only if ReadItemTimes returned without throwing, so a failing pin stays
        /// pending in InitParameters.
        /// </summary>
        public virtual void InitParameter(PinCache pin)
        {
            ReadItemTimes(pin);
            pin.Inited = true;
        }

        protected virtual void ReadItemTimes(PinCache pin)
        {
            // Base version only clears the refresh request, which lets InitParameters count the
            // pin as done.
            pin.RefreshLastTime = false;
        }

        /// <summary>
        /// The values must be non-empty, since the first and last elements give the time range;
        /// ProcessCache calls this only when values exist. After storing, item times and server
        /// statistics are updated and the write counter closed with the count. A failure closes the
        /// counter with zero, logs if the category is enabled, and propagates only when no
        /// connection is active.
        /// </summary>
        protected void DoStoreParameterValues(IArchiveItemHandle archiveItem, int layer,
            List<PinValue> values)
        {
            try
            {
                _statistics.WriteCounter.OnBegin();

                StoreParameterValue(archiveItem, layer, values);

                UpdateItemTimes(archiveItem, values.Count, values[0].Time, values[values.Count - 1].Time);

                _server.Statistics.OnStoreValues(archiveItem, layer, values.Count);
                _statistics.WriteCounter.OnEnd(values.Count);

                if (_logger.CachedEnabled)
                    _logger.Trace("DoStoreParameterValues", "{0} : (layer {1}) :\n {2}", archiveItem, layer, values.GetArrayString(1000, "\n"));
            }
            catch (Exception e)
            {
                _statistics.WriteCounter.OnEnd(0);
                if (TimedTrace.GetCategoryStatus(this, ConnectionStateCategory))
                    TimedTrace.WriteException(false, e, ToString(), archiveItem, layer, values.GetArrayString(0));

                if (!ExistsActiveConnection)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Closing is allowed at once when writes cannot happen (stopped, connection error or
        /// writing disabled); otherwise only after the write queue is empty.
        /// </summary>
        public bool CanClose()
        {
            if (StopWrite || ConnectionState.ConnectionError || !WriteEnabledByFeauture)
            {
                return true;
            }
            lock (_writeQueue)
            {
                return _writeQueue.Count == 0;
            }
        }

        public void AddParameter(PinCache cache, bool reInit)
        {
            lock (_parameters)
            {
                // With reInit, only pins that previously failed initialization are added back.
                // Each added pin clears the inited flag, so the next Update runs InitParameters.
                if (reInit && !cache.InitError)
                {
                    return;
                }
                _parameters.Add(cache);
                cache.InitError = false;
                _parametersInited = false;
            }
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Очистить данные в архиве
        /// </summary>
        /// <param name="cleanupCycle"> </param>
        /// <returns></returns>
        public virtual bool CleanupData(RTCycle cleanupCycle)
        {
            if (MainArchiveComputer)
            {
                DoUpdateStatistics();
            }

            if (StopCleanup)
            {
                return false;
            }

            if (!ParametersInited)
            {
                return false;
            }

            List<PinCache> prevParametersCopy = new List<PinCache>();

            lock (_parameters)
            {
                prevParametersCopy.AddRange(_parameters);
            }

            bool worked;
            try
            {
                worked = CleanupUnusedParameters();

                for (int touchAllValues = 0; touchAllValues < 2; ++touchAllValues)
                {
                    if (touchAllValues == 1)
                    {
                        if (DateTime.UtcNow - _lastCleanAllParameters < _removeAllPinsPeriod)
                        {
                            continue;
                        }
                    }

                    foreach (PinCache cache in prevParametersCopy)
                    {

                        if (cleanupCycle.State == RTCycleState.Terminating)
                        {
                            break;
                        }
                        
                        if (StopCleanup)
                        {
                            break;
                        }

                        if (!cache.Updatable) continue;
                        if (touchAllValues == 0 && cache.LastCleanupCount < CleanupValuesCount)
                            continue;

                        // A negative value count is treated as unknown and recounted from storage
                        // before deciding.
                        if (touchAllValues == 1 && cache.Statistic.ValuesCount < 0)
                        {
                            var statistic = cache.Statistic;
                            long oldCount = statistic.ValuesCount;
                            statistic.ValuesCount = UpdateItemStatistic(statistic.Pin.ArchiveItemHandle);
                            TimedTrace.WriteTimed(
                                $"DataArchive (CleanupData) : Recalc values count old={oldCount} new={statistic.ValuesCount} : {cache}");
                        }

                        if (touchAllValues == 1 && cache.Statistic.ValuesCount < MinValuesToClean)
                            continue;

                        DateTime? minTime = null;
                        int totalPrevCount = 0;
                        // Time-based cleanup covers each used layer from 1 up; layer 0 is never
                        // cleaned here.
                        for (int layer = 1; layer < cache.CountLayers; layer++)
                        {
                            if (cache.IsLayerUsed(layer) == false)
                                continue;

                            TimeSpan archiveMaximumTime = cache.ArchiveParamType.GetLayerSettings(layer).MaxDuration;
                            TimeSpan applicationMaximumTime = Settings.MaxDuration;

                            // The application limit wins only when it is non-zero and shorter.
                            // Examples: archive 30 days and application 7 days give 7; application
                            // zero gives 30; archive zero and application 7 give zero, because
                            // zero is not greater than 7, so the layer is skipped.
                            TimeSpan maxDuration = archiveMaximumTime > applicationMaximumTime && applicationMaximumTime != TimeSpan.Zero ?
                                applicationMaximumTime : archiveMaximumTime;

                            if (maxDuration == TimeSpan.Zero)
                                continue;

                            int prev = 0;
                            // Values older than now minus the maximum duration are removed, up to
                            // CleanupValuesCount per layer.
                            DateTime upTo = DateTime.UtcNow - maxDuration;
                            try
                            {
                                _statistics.CleanCounter.OnBegin();

                                // Все параметры надо почистить только один раз - проверка по таймауту
                                worked = true;
                                prev = CleanupParamData(cache.ArchiveItemHandle, layer, upTo, CleanupValuesCount, true);

                                // Keeps the earliest cutoff over all cleaned layers; it becomes
                                // the pin's new first time.
                                if (minTime == null || upTo < minTime)
                                    minTime = upTo;
                            }
                            catch (Exception e)
                            {
                                TimedTrace.WriteException(this, ConnectionStateCategory, e, cache);
                                // A failed layer is logged, the cleanup connection is
                                // force-released, and the counter closes with zero.
                                ReleaseConnectionForCleanup(true);
                            }
                            _statistics.CleanCounter.OnEnd(prev);
                            if (prev > 0 && _loggerCleanup.CachedEnabled)
                                _loggerCleanup.Trace("CleanupData", "{0} : {1} layer={2} upto {3} max {4}", prev, cache, layer, upTo, CleanupValuesCount);
                            totalPrevCount += prev;
                            _server.Statistics.OnCleanup(cache, prev);
                        }
                        // Total removed across layers; a value at the cap puts the pin into the
                        // next pass 0.
                        cache.LastCleanupCount = totalPrevCount;
                        if (minTime != null && totalPrevCount > 0)
                        {
                            try
                            {
                                UpdateParamMinTimeAndCount(cache.ArchiveItemHandle, minTime.Value, totalPrevCount);

                                // FirstTime only moves forward, never back before the cached first
                                // time.
                                if (minTime.Value > cache.FirstTimeCached)
                                {
                                    cache.FirstTime = minTime.Value;
                                }
                            }
                            catch (Exception e)
                            {
                                TimedTrace.WriteException(this, ConnectionStateCategory, e, cache);
                                ReleaseConnectionForCleanup(true);
                            }
                        }
                    }

                    if (touchAllValues == 0)
                    {
                        // Overflow cleanup: while statistics report values to remove, pins from
                        // the server's sorted list are trimmed. At most 11 pins are processed per
                        // call, since the counter is checked before being raised; ignored pins are
                        // skipped without counting.
                        if (_statistics != null && _statistics.CountValuesToClean > 0)
                        {
                            PinCache[] values = _server.Statistics.GetSortedByAllCount();
                            int prevCount = 0;
                            foreach (PinCache cache in values)
                            {
                                if (prevCount > 10 || cleanupCycle.State == RTCycleState.Terminating || StopCleanup)
                                {
                                    break;
                                }
                                if (_ignoreParametersInClean.Contains(cache))
                                {
                                    continue;
                                }

                                prevCount++;
                                var statistic = cache.Statistic;
                                long oldCount = statistic.ValuesCount;
                                // Removes at most the cap, half the pin's known count, or what is
                                // left to clean. Example: 50,000 values and 8,000 left give
                                // min(10000, 25000, 8000) = 8,000; a pin with 1 value gives 1/2 =
                                // 0 and is skipped.
                                int canClean = (int)Math.Min(CleanupValuesCount, Math.Min(oldCount / 2, _statistics.CountValuesToClean));
                                if (canClean == 0)
                                {
                                    continue;
                                }

                                int prev = 0;
                                try
                                {
                                    // Все параметры надо почистить только один раз - проверка по таймауту
                                    worked = true;

                                    _statistics.CleanCounter.OnBegin();
                                    // Only layer 1 is trimmed, and the MaxValue cutoff leaves the
                                    // count as the only limit.
                                    prev = CleanupParamData(statistic.Pin.ArchiveItemHandle, 1, DateTime.MaxValue, canClean, true);

                                    // Nothing was removed, so the stored count is taken again. If
                                    // it grew by fewer than 10,000 values, the pin is excluded
                                    // from later overflow cleanups.
                                    if (prev == 0)
                                    {
                                        oldCount = statistic.ValuesCount;
                                        statistic.ValuesCount = UpdateItemStatistic(statistic.Pin.ArchiveItemHandle);

                                        if (statistic.ValuesCount - oldCount < 10000) _ignoreParametersInClean.Add(statistic.Pin);

                                        TimedTrace.WriteTimed(
                                            $"DataArchive (CleanupData) : Recalc values count old={oldCount} new={statistic.ValuesCount} : {cache}");
                                    }
                                    else if (_loggerCleanup.CachedEnabled)
                                        _loggerCleanup.Trace("CleanupDataByCount", "{0} : {1} max {2} total max {3}", prev, statistic.Pin, canClean, _statistics.CountValuesToClean);
                                }
                                catch (Exception e)
                                {
                                    TimedTrace.WriteException(this, ConnectionStateCategory, e, statistic.Pin);
                                    ReleaseConnectionForCleanup(true);
                                }

                                _statistics.CleanCounter.OnEnd(prev);
                                _server.Statistics.OnCleanupByOverflow(statistic.Pin, prev);

                                // Remaining budget never goes below zero, and the loop stops when
                                // it reaches zero.
                                _statistics.CountValuesToClean = Math.Max(0, _statistics.CountValuesToClean - prev);
                                if (_statistics.CountValuesToClean == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (touchAllValues == 1)
                    {
                        // Stamped only after the full pass ran, which holds the hourly spacing.
                        _lastCleanAllParameters = DateTime.UtcNow;
                    }
                }
            }
            finally
            {
                // The cleanup connection is released unforced even after an exception.
                ReleaseConnectionForCleanup(false);
            }
            return worked;
        }

        /// <summary>
        /// Drains the clear queue one handle at a time, locking only around each dequeue so
        /// ClearArchiveContentForItem can enqueue meanwhile. Each handle has all stored values
        /// erased (MaxValue cutoff, count 0, outside the cleanup cycle) in every analog layer from
        /// 1 up, or only in layer 1 for single-layer providers. Its in-memory data is cleared
        /// afterwards. A failure is logged, and that handle is not retried.
        /// </summary>
        private void ClearParamData(ref bool worked)
        {
            while (true)
            {
                IArchiveItemHandle itemHandle;

                lock (_parametersToClear)
                {
                    if (_parametersToClear.Count == 0)
                    {
                        break;
                    }
                    itemHandle = _parametersToClear.First.Value;
                    _parametersToClear.RemoveFirst();
                }
                try
                {
                    worked = true;
                    if (CanStoreMultipleLayers)
                    {
                        for (int layer = 1; layer < _server.MemoryCache.CountAnalogLayers; ++layer)
                        {
                            CleanupParamData(itemHandle, layer, DateTime.MaxValue, 0, false);
                        }
                    }
                    else
                    {
                        CleanupParamData(itemHandle, 1, DateTime.MaxValue, 0, false);
                    }

                    PinCache cache = _server.MemoryCache[itemHandle];
                    if (cache != null)
                    {
                        cache.ClearData();
                    }
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e, itemHandle);
                }
            }
        }

        /// <summary>
        /// Receives the earliest cleanup cutoff and the number of values removed for a pin.
        /// </summary>
        protected virtual void UpdateParamMinTimeAndCount(IArchiveItemHandle handle, DateTime minTime, int removedCount)
        {
        }

        protected virtual bool CleanupUnusedParameters()
        {
            // Any cleanup of pins no longer in use is left to derived providers; returning true
            // marks the cleanup call as having worked.
            return false;
        }

        protected virtual int CleanupParamData(IArchiveItemHandle archiveItem, int layer, DateTime minTime,
            int valuesCount, bool cleanupCycle)
        {
            // Returns the number of values removed; the base removes none.
            return 0;
        }

        protected virtual long UpdateItemStatistic(IArchiveItemHandle archiveItem)
        {
            // Returns the stored value count used to refresh pin statistics; the base reports
            // zero.
            return 0;
        }

        /// <summary>
        /// Настройки сервера
        /// </summary>
        public DataProviderSettings Settings => _server.SystemSettings.GetProviderSettings(this);

        /// <summary>
        /// Менеджер алармов и событий
        /// </summary>
        protected AlarmManagerHlp AlarmManager
        {
            // Null when the server has no loaded project.
            get { return _server.Project == null ? null : _server.Project.AlarmManager; }
        }

        protected string ConnectionErrorMessage
        {
            get { return $"({_name}) Архивирование данных: нет связи с БД"; }
        }

        protected string GetOverflowErrorMessage(double size, double maxSize)
        {
            // Percentage over the limit, truncated to an integer. Example: size 120 MB and maximum
            // 100 MB give (120 − 100) × 100 / 100 = 20%.
            return $"({_name}) Архивирование данных: переполнение БД на {(int)((size - maxSize) * 100 / maxSize)}% (Сейчас - {(int)size} Mb; Должно быть {(int)maxSize} Mb)";
        }

        public virtual bool CanStoreMultipleLayers
        {
            // Decides whether ClearParamData erases every analog layer or only layer 1.
            get { return true; }
        }

        public DataProviderStatistics Statistics => _statistics;

        public DataServer Server => _server;

        /// <summary>
        /// Запись остановлена на провайдере
        /// </summary>
        public virtual bool StopWrite
        {
            get
            {
                // Writing stops when an overflow threshold is set (non-zero) and the overhead
                // exceeds it; otherwise the server-wide flag decides.
                if (_statistics != null && _statistics.StopWriteOnOverflow != 0 && _statistics.Overhead > _statistics.StopWriteOnOverflow)
                {
                    return true;
                }

                return _server.StopWrite;
            }
        }

        /// <summary>
        /// Чтение остановлено на провайдере
        /// </summary>
        public bool StopRead => _server.StopRead;

        /// <summary>
        /// Очистка остановлена на провайдере
        /// </summary>
        public bool StopCleanup => _server.StopCleanup;

        /// <summary>
        /// Состояние соединения
        /// </summary>
        public ConnectionStateTracker ConnectionState => _connectionState;

        /// <summary>
        /// Можно ли добавлять запрос
        /// </summary>
        public bool CanAddRequest => !_connectionState.ConnectionError || DateTime.UtcNow - _connectionState.LastUpdate > ConnectionStateTracker.TryConnectPeriod;

        /// <summary>
        /// When false, CanClose does not wait for queued writes.
        /// </summary>
        public virtual bool WriteEnabledByFeauture => true;

        public virtual void ClearArchiveContentForObject(ITreeItemHlp item, uint flags)
        {
            // Walks pin nodes under the item and queues for clearing each pin that does its own
            // archiving; the callback returns true for every node.
            item.NavigateChilds(
                treeObject =>
                    {
                        if (treeObject is ITreePinHlp pin && pin.DoOwnArchiving)
                        {
                            ClearArchiveContentForItem(pin.ArchiveHandle);
                        }
                        return true;
                    }, TreeItemMask.Pin, false);
        }
        public void ClearArchiveContentForItem(IArchiveItemHandle itemHandle)
        {
            // Handles unknown to the memory cache are ignored. The erase itself happens in the
            // next Update through ClearParamData.
            if (_server.MemoryCache[itemHandle] == null) return;

            lock (_parametersToClear)
            {
                _parametersToClear.AddLast(itemHandle);
            }
        }

        public virtual double GetRealSize(ITreeItemHlp item)
        {
            // Base providers report zero size and zero time for any item.
            return 0;
        }

        public virtual int GetRealTime(ITreeItemHlp item)
        {
            return 0;
        }

        /// <summary>
        /// Removes every pending request whose ID starts with the given prefix and marks it
        /// Removed. The next node is taken before the current one is unlinked, so the walk
        /// continues correctly.
        /// </summary>
        public void ClearAllRequests(string id)
        {
            lock (_requests)
            {
                var node = _requests.First;
                while (node != null)
                {
                    if (node.Value.RequestID.StartsWith(id))
                    {
                        node.Value.SetState(DataRequestBase.RequestState.Removed);
                        var tmp = node;
                        node = node.Next;
                        _requests.Remove(tmp);
                    }
                    else
                    {
                        node = node.Next;
                    }
                }
            }
        }
    }
}
