/*
 * Keeps one archive item's cached values in an array of layers indexed from
 * MemoryCache.FirstLayer: temp values from RT pin events, real-time appends, raw data and, for
 * primitive value types, the configured analog layers. Reads go through the server's request pool
 * (Read, AddRequest) and then ReadCache, which merges layers starting at the preferred one into a
 * time-sorted result, while TryReadCache reports which parts of an interval the cache cannot
 * cover. Writes either fill a time interval of one layer (Write) or append newer values to the RT
 * or temp layer (WriteToEnd, OnQuickEvent). First and last times are guarded by _lockTimes, and
 * the RT pin subscription and its expiry by _lockRequestData. RequestData connects the pin, Update
 * expires it, and StopRuntime stops all appends.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Aggregates;
using SelbeLia.Archive.Data.Aggregates;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Providers;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Archive.Data.Statistics;
using SelbeLia.Archive.UI;
using SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;
using SelbeLia.RT.ObjectCall;

namespace SelbeLia.Archive.Data.Cache
{
    public class PinCache : IArchiveItem, IQuickEventHandler<RTPinHlp, PinValue>
    {
        /// <summary>
        /// Signature of LastValueCachedChanged; args carry the appended value and the layer it went
        /// to (0 for RT appends, -1 for temp events).
        /// </summary>
        public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs args);

        public readonly MemoryCache Cache;

        #region Поля

        //Слои
        private CacheLayer[] _layers;

        // ID объекта в дереве
        private readonly IArchiveItemHandle _archiveItemHandle;
        //Остановлен ?
        private bool _stopped;
        //Количество аналоговых слоев + базовые слои(темповый и реального времени) из MemoryCache
        private readonly int _countLayers;

        //Таймаут на чтение из коллектора
        private TimeSpan _readTimeOut;

        /// <summary>
        /// Null when the server returned no provider for the item; the constructor then marks the
        /// cache inited at once, and several checks below treat a null provider as "nothing to
        /// refresh".
        /// </summary>
        private DataProviderBase _provider;
        /// <summary>
        /// Polled by WaitInited; set through the Inited property by code outside this class once
        /// the provider has set the item up.
        /// </summary>
        private bool _inited;
        //Время первого аргумента в кэше
        private DateTime _firstTime = DateTime.MinValue;
        //Время последнего аргумента в кэше
        private DateTime _lastTime = DateTime.MinValue;

        /// <summary>
        /// Set by the LastTime getter for non-updatable items and cleared through the
        /// RefreshLastTime setter; WaitLastTimeRefreshed waits for it to turn false.
        /// </summary>
        private bool _refreshLastTime;
        /// <summary>
        /// Passed by ref to GetItemProvider, so it starts as true and the server may overwrite it;
        /// false disables WriteToEnd and makes Write and LastTime track _firstTime/_lastTime here
        /// instead of relying on appends.
        /// </summary>
        private bool _updatable = true;
        private bool _multipleWrite;
        private ArchiveParamType _archiveParamType;
        private TimeSpan _pinUpdatePeriod;
        private TimeSpan _timePrecision = TimeSpan.Zero;

        /// <summary>
        /// Non-null only between a successful RequestData and DisconnectRTPin or StopRuntime; while
        /// set, this cache is subscribed to the pin's quick events.
        /// </summary>
        private RTPinHlp _connectedRTPin;
        /// <summary>
        /// Guards _connectedRTPin and _endReceiveRTData so connect, expiry in Update and
        /// StopRuntime cannot interleave.
        /// </summary>
        private readonly object _lockRequestData = new object();
        /// <summary>
        /// Guards _firstTime and _lastTime and the time trimming in Write, so readers of the time
        /// properties see a consistent pair.
        /// </summary>
        private readonly object _lockTimes = new object();
        /// <summary>
        /// Deadline after which Update disconnects the RT pin; DateTime.MinValue means no deadline,
        /// so the pin stays connected until StopRuntime.
        /// </summary>
        private DateTime _endReceiveRTData = DateTime.MinValue;

        /// <summary>
        /// Per the remarks on LastCleanupCount, -1 means never cleaned; the field itself starts at
        /// 0 and is only changed through the property setter.
        /// </summary>
        private int _lastCleanupCount;
        private readonly PinDataStatistic _statistic;
        /// <summary>
        /// Read by MemoryCache's indexer, which, when it is true and a provider exists, calls
        /// Provider.AddParameter again with the retry flag on each lookup.
        /// </summary>
        public bool InitError;
        /// <summary>
        /// Lazily filled by GetStateContext and used by DisconnectRTPin to remove the RT pin it
        /// created.
        /// </summary>
        private IOcStateContextManager _stateContext;

        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="archiveItem"></param>
        public PinCache(MemoryCache cache, IArchiveItemHandle archiveItem)
        {
            // Created first because it only needs this instance, not any of the fields assigned
            // below.
            _statistic = new PinDataStatistic(this);
            Cache = cache;
            _archiveItemHandle = archiveItem;
            _readTimeOut = Cache.Server.ArchiveTimeout;
            // The provider lookup also fills the updatable flag, parameter type, update period and
            // multiple-write flag, so those fields are fixed for the life of this cache.
            _provider = Cache.Server.GetItemProvider(_archiveItemHandle, ref _updatable, out _archiveParamType, out _pinUpdatePeriod, out _multipleWrite);
            // Only primitive value types get the configurable analog layers; any other type, or a
            // null ValueType, gets just the two base layers, raw and RT, plus the temp layer.
            if (archiveItem.ValueType != null && archiveItem.ValueType.IsPrimitive)
                _countLayers = cache.CountAnalogLayers;
            else
                _countLayers = cache.CountBaseLayers;

            // Without a provider nobody will ever set Inited, so it is set here to keep WaitInited
            // from blocking until the timeout.
            if (_provider != null)
                _timePrecision = _provider.TimePrecision;
            else
                _inited = true;
            // Array slot 0 holds layer FirstLayer (-1), so the length is _countLayers + 1; with
            // LayerCount 3 a primitive item has _countLayers 5 and six slots for layers -1 to 4.
            _layers = new CacheLayer[_countLayers - MemoryCache.FirstLayer];
            for (int i = MemoryCache.FirstLayer; i < _countLayers; i++)
                _layers[i - MemoryCache.FirstLayer] = new CacheLayer(this, i);
        }

        #endregion

        #region Слои

        /// <summary>
        /// Maps a layer number to its slot by subtracting FirstLayer (layer 2 -&gt; slot 3); a
        /// number below -1 or at or above CountLayers throws IndexOutOfRangeException from the
        /// array.
        /// </summary>
        public CacheLayer GetLayer(int layerIndex)
        {
            return _layers[layerIndex - MemoryCache.FirstLayer];
        }

        /// <summary>
        /// Темповые данные
        /// </summary>
        public CacheLayer TempLayer
        {
            get
            {
                return GetLayer(MemoryCache.LayerTempData);
            }
        }

        /// <summary>
        /// Данные реального времени
        /// </summary>
        public CacheLayer RTLayer
        {
            get
            {
                return GetLayer(MemoryCache.LayerRTData);
            }
        }

        /// <summary>
        /// Исходные данные
        /// </summary>
        public CacheLayer RawLayer
        {
            get
            {
                return GetLayer(MemoryCache.LayerRawData);
            }
        }

        #endregion

        #region IArchiveItem Members

        /// <summary>
        /// Comes straight from the handle; it decided in the constructor whether analog layers were
        /// created.
        /// </summary>
        public Type ValueType
        {
            get { return _archiveItemHandle.ValueType; }
        }

        /// <summary>
        /// ID объекта в дереве
        /// </summary>
        public IArchiveItemHandle ArchiveItemHandle
        {
            get
            {
                return _archiveItemHandle;
            }
        }
        #endregion

        /// <summary>
        /// Коллектор данных
        /// </summary>
        public DataProviderBase Provider
        {
            get
            {
                return _provider;
            }
        }

        #region Время
        /// <summary>
        /// Время первого аргумента в кэше
        /// </summary>
        public DateTime FirstTimeCached
        {
            get
            {
                lock (_lockTimes)
                    return _firstTime;
            }
        }

        /// <summary>
        /// Время последнего аргумента в кэше, вернуть последнее из RT или темп данных
        /// </summary>
        public DateTime LastTimeCached
        {
            get
            {
                lock (_lockTimes)
                {
                    DateTime result = _lastTime;
                    // Unlike LastArchiveTimeCached this also takes the temp layer's newest value
                    // into account, so it can be later than anything in the archive.
                    if (RTLayer.LastAddedValue != null && RTLayer.LastAddedValue.Time > result)
                        result = RTLayer.LastAddedValue.Time;
                    if (TempLayer.LastAddedValue != null && TempLayer.LastAddedValue.Time > result)
                        result = TempLayer.LastAddedValue.Time;
                    return result;
                }
            }
        }

        /// <summary>
        /// Вернуть последнее время с учетом данных реального времени
        /// </summary>
        public DateTime LastArchiveTimeCached
        {
            get
            {
                lock (_lockTimes)
                {
                    DateTime result = _lastTime;
                    // Leaves the temp layer out; WriteToEnd compares against this value, so values
                    // that arrived only as temp events do not cause RT appends to be dropped.
                    if (RTLayer.LastAddedValue != null && RTLayer.LastAddedValue.Time > result)
                        result = RTLayer.LastAddedValue.Time;
                    return result;
                }
            }
        }

        /// <summary>
        /// Raised from WriteToEnd after an RT append and from OnQuickEvent after a temp value,
        /// synchronously on the writer's thread.
        /// </summary>
        public event ValueChangedHandler LastValueCachedChanged;

        protected void OnLastValueCachedChanged(PinValue value, int layer)
        {
            if (LastValueCachedChanged != null)
                LastValueCachedChanged(this, new ValueChangedEventArgs
                {
                    Value = value, 
                    Layer = layer
                });
        }

        /// <summary>
        /// Последнее значение в кэше
        /// </summary>
        public PinValue LastValueCached
        {
            get
            {
                lock (_lockTimes)
                {
                    if (TempLayer.LastAddedValue != null)
                    {
                        // The temp value wins only when it is strictly newer than the RT value; on
                        // equal times the RT value is returned, and null comes back when both
                        // layers are empty.
                        if (RTLayer.LastAddedValue == null || RTLayer.LastAddedValue.Time < TempLayer.LastAddedValue.Time)
                            return TempLayer.LastAddedValue;
                    }
                    return RTLayer.LastAddedValue;
                }
            }
        }

        /// <summary>
        /// Время первого аргумента
        /// </summary>
        public DateTime FirstTime
        {
            get
            {
                // Blocks until the provider has inited the item or the read timeout passes, then
                // returns whatever first time is cached.
                WaitInited();
                return FirstTimeCached;
            }
            set
            {
                lock (_lockTimes)
                    _firstTime = value;
            }
        }

        /// <summary>
        /// Время последнего аргумента
        /// </summary>
        public DateTime LastTime
        {
            get
            {
                // РТ данные отдаем сразу
                if (RTLayer.LastAddedValue != null)
                    return RTLayer.LastAddedValue.Time;

                // For read-only items with a provider, asks for the last time to be refetched by
                // raising _refreshLastTime and clearing the provider's ParametersInited, then
                // waits first for init and then for the refresh flag to drop.
                if (!Updatable && _provider != null)
                {
                    _refreshLastTime = true;
                    _provider.ParametersInited = false;
                }
                // Reached only when the RT layer holds no value; with one, the RT time is returned
                // at once without any waiting.
                WaitInited();
                if (!Updatable && _provider != null)
                    WaitLastTimeRefreshed();
                lock (_lockTimes)
                    return _lastTime;
            }
            set
            {
                lock (_lockTimes)
                    _lastTime = value;
            }
        }
        #endregion
        #region Инициализация

        /// <summary>
        /// Проверить, инициализированы ли коллекторы.
        /// Если нет, то ожидать, пока они проинициализируются
        /// </summary>
        private void WaitInited()
        {
            // Passes the read timeout and a condition on _inited to DataRequestForm.Wait.
            DataRequestForm.Wait(_readTimeOut, () => _inited);
        }

        private void WaitLastTimeRefreshed()
        {
            DataRequestForm.Wait(_readTimeOut, () => !_refreshLastTime);
        }
        #endregion

        /// <summary>
        /// Считывание данных
        /// </summary>
        public PinValue[] Read(Interval interval, bool bounds, int maxValues, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut)
        {
            // Each request gets a fresh GUID id; the read then comes from the cache after the
            // request has been handled or the timeout ran out.
            DataRequest request = new DataRequest(interval, bounds, _archiveItemHandle);
            request.PrefferedLayer = prefferedLayer;
            request.ScanOtherLayers = scanOtherLayers;
            request.MaxValues = maxValues;
            string id = Guid.NewGuid().ToString();
            // The wait happens only when the server's AddRequest returns false; ReadCache runs in
            // both cases, so a timed-out wait yields whatever the cache holds at that moment.
            if (!Cache.Server.AddRequest(id, request))
                request.WaitCompleted(timeOut);
            return ReadCache(request).Values;
        }
        /// <summary>
        /// Добавить запрос на обработку в пуле
        /// </summary>
        /// <returns>Вернуть, абнулен ли был запрос</returns>
        public bool AddRequest(Interval interval, bool bounds, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut)
        {
            // Same as Read without MaxValues and without reading the cache afterwards.
            DataRequest request = new DataRequest(interval, bounds, _archiveItemHandle);
            request.PrefferedLayer = prefferedLayer;
            request.ScanOtherLayers = scanOtherLayers;
            string id = Guid.NewGuid().ToString();
            // Returns true at once when the server's AddRequest returns true; otherwise returns
            // what WaitCompleted reports after waiting at most timeOut.
            if (Cache.Server.AddRequest(id, request))
                return true;
            return request.WaitCompleted(timeOut);
        }
        /// <summary>
        /// Запись значения
        /// </summary>
        public void Write(PinValue value)
        {
            // Goes through the RT append path, so it is ignored when stopped or not updatable, and
            // older values are dropped.
            WriteToEnd(new PinValue[] { value });
        }

        #region Работа с данными реального времени

        /// <summary>
        /// Each call resets the receive deadline (zero period means no deadline) even when a pin is
        /// already connected, so repeated calls keep the subscription alive.
        /// </summary>
        public void RequestData(TimeSpan period)
        {
            lock (_lockRequestData)
            {
                if (period == TimeSpan.Zero)
                    _endReceiveRTData = DateTime.MinValue;
                else
                    _endReceiveRTData = DateTime.UtcNow + period;

                if (_connectedRTPin != null)
                    return;

                // Only pin items can be connected; any other host item leaves the deadline set but
                // connects nothing.
                if (!(_archiveItemHandle.HostItem is ITreePinHlp pin))
                    return;
                // Items without a positive external id get their pin switched to the required data
                // mode and use its connected RT pin; others get an RT pin created in the object's
                // state context.
                long exId = _archiveItemHandle is SysArchiveItemHandle handle ? handle.ExternalId : 0;
                if (exId <= 0)
                {
                    pin.SetPinDataMode(SelbeLiaLib.EPinDataMode.pdmRequired);

                    _connectedRTPin = pin.GetConnectedRTPin() as RTPinHlp;
                }
                else
                {
                    IOcStateContextManager stateManager = GetStateContext(exId);
                    if (stateManager == null)
                        return;
                    // If no state context can be found, the method returned above without
                    // subscribing.
                    _connectedRTPin = (RTPinHlp)stateManager.CreateRTPin(pin.GetPinIDInItem(), pin.DesignType, pin);
                }
                // From here on each value change of the pin arrives in OnQuickEvent and goes to
                // the temp layer.
                _connectedRTPin.PinValueChangedQuickHandler.Add(this);
            }
        }

        /// <summary>
        /// The context is cached after the first successful lookup, so later calls return it
        /// whatever objectStateId they pass; null is returned while no object manager is found.
        /// </summary>
        protected IOcStateContextManager GetStateContext(long objectStateId)
        {
            if (_stateContext == null && _archiveItemHandle.HostItem != null)
            {
                IOcOneObjectRtManager objectManager = RT.RTManager.Instance.GetService<IOcRtManager>().FindObjectRtManager(_archiveItemHandle.HostItem);
                if (objectManager == null)
                    return null;
                _stateContext = objectManager.GetStateContext(objectStateId, true, false);
            }
            return _stateContext;
        }

        #endregion

        public override string ToString()
        {
            return ArchiveItemHandle.ToString();
        }

        /// <summary>
        /// Проверить, используется ли слой кэширования
        /// </summary>
        /// <param name="layer">Индекс строки кэширования</param>
        /// <returns></returns>
        public bool IsLayerUsed(int layer)
        {
            // The temp and RT layers always exist; raw and analog layers depend on the parameter
            // type's Store flags.
            if (layer == MemoryCache.LayerRTData || layer == MemoryCache.LayerTempData)
                return true;
            if (layer == MemoryCache.LayerRawData)
                return ArchiveParamType.RawLayer.Store;
            // Analog layers are also turned off when the provider cannot store more than one
            // layer.
            if (_provider != null && !_provider.CanStoreMultipleLayers)
                return false;
            // Analog layer numbers start after the two base layers, so layer 2 reads
            // ArchiveParamType.Layers[0] and layer 3 reads Layers[1].
            return ArchiveParamType.Layers[layer - Cache.CountBaseLayers].Store;
        }

        /// <summary>
        /// Попробовать считать из кэша (если не все данные, удовлетворяющие запросу, лежат в кэше, вернуть пустой массив)
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Считанные значения</returns>
        public IntervalsList TryReadCache(DataRequest request)
        {
            // Starts with the whole requested interval; each layer read trims away what that layer
            // covers, and what is left is what still has to be fetched.
            IntervalsList remainingTimeIntervals = new IntervalsList(request.Interval);

            //Если ищем с границами, то выставляем границы только на самом нижнем слое
            int layerIndex = request.PrefferedLayer;
            // A request for the RT layer is answered from raw data, since the RT layer alone is
            // not used as a starting point here.
            if (layerIndex == MemoryCache.LayerRTData)
                layerIndex = MemoryCache.LayerRawData;

            bool bounds = request.Bounds;
            bool readFirstBound = request.Bounds;
            // Walks down to the nearest used layer; if none is found down to -1, the whole
            // interval is returned as uncovered.
            while (layerIndex >= MemoryCache.FirstLayer && !IsLayerUsed(layerIndex))
                layerIndex--;
            if (layerIndex < MemoryCache.FirstLayer)
                return remainingTimeIntervals;

            do
            {
                // An empty result means nothing has to be fetched: either everything is covered,
                // or the item is updatable and the remaining part starts at or after this layer's
                // newest value.
                CacheLayer cacheLayer = GetLayer(layerIndex);
                //Если в кэше нет данных выше по слоям (для ReadOnly провайдеров всегда, чтобы считать границы)
                if (remainingTimeIntervals.IsEmpty || (Updatable && cacheLayer.LastAddedValue != null && remainingTimeIntervals.Start >= cacheLayer.LastAddedValue.Time))
                    return new IntervalsList();

                // Read gets a null result list and no value limit, so only its trimming of
                // remainingTimeIntervals and the bound flags is used here.
                cacheLayer.Read(null, remainingTimeIntervals, 0, ref readFirstBound, ref bounds, false);
                //Если в кэше нет данных вообще, или считанных в кэше данных не хватат - выходим
                if (remainingTimeIntervals.IsEmpty || (Updatable && cacheLayer.LastAddedValue != null && remainingTimeIntervals.Start >= cacheLayer.LastAddedValue.Time))
                    return new IntervalsList();
                // The loop repeats only when the decremented index is 0, so starting from raw
                // layer 1 it reads layer 1 and then layer 0; starting from any higher layer it
                // reads only that layer.
                layerIndex--;
            }
            while (layerIndex == MemoryCache.LayerRTData);//Слой реального времени пропускаем, тк там только последнее актуальное значение
            return remainingTimeIntervals;
        }

        /// <summary>
        /// Чтение из кэша
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Считанные значения</returns>
        public ItemResult ReadCache(DataRequest request)
        {
            // Keyed by time, so values from different layers come out in ascending time order,
            // which GetMomentValue relies on.
            SortedList<DateTime, PinValue> result = new SortedList<DateTime, PinValue>();
            IntervalsList remainingTimeIntervals = new IntervalsList(request.Interval);

            int layerIndex = request.PrefferedLayer;
            bool scanOtherLayers = request.ScanOtherLayers;

            // For the in-memory provider scanning other layers is always forced on.
            if (_provider is MemoryDataProvider && !scanOtherLayers)
                scanOtherLayers = true;//Для коллектора ОЗУ не предусмотрен режим без сканирования предпочтительного слоя

            bool bounds = request.Bounds;
            // Passed by ref through every layer read, so each Read can change what the next layer
            // does about bounds.
            bool boundsar = request.Bounds;//Границы для промежуточного слоя
            // Stops at -1 rather than below it, so the temp layer is used as a last resort even
            // though IsLayerUsed is not checked for it.
            while (layerIndex > MemoryCache.FirstLayer && !IsLayerUsed(layerIndex))
                layerIndex--;
            // With scanning on, an RT request starts at the raw layer; the RT and temp layers are
            // then reached by the upward pass below.
            if (layerIndex == MemoryCache.LayerRTData && scanOtherLayers)
                layerIndex = MemoryCache.LayerRawData;

            // Поиск в предпочтительном слое кэширования
            int prefferedLayerIndex = layerIndex;
            // First pass goes from the preferred layer toward higher layer numbers and stops after
            // one layer when scanning is off.
            while (!remainingTimeIntervals.IsEmpty && layerIndex < CountLayers)
            {
                if (request.MaxValues > 0 && request.MaxValues <= result.Count)//Если указано ограничение количества значений и они были уже считаны. то не идем на нижний слой
                    break;
                if (IsLayerUsed(layerIndex))//Есть ли создаваемый слой кэширования
                {
                    // считываем то, что можно считать, и удаляем промежуток времени, по которому считали данные, из списка requiredIntreval                    
                    int maxValues = request.MaxValues > 0 ? request.MaxValues - result.Count : 0;
                    GetLayer(layerIndex).Read(result, remainingTimeIntervals, maxValues, ref boundsar, ref bounds, true);
                }

                // поиск других слоях кэширования
                if (!scanOtherLayers)
                    break;
                layerIndex++;
            }            

            // поиск других слоях кэширования выше предпочтительного
            layerIndex = prefferedLayerIndex;
            // Second pass goes from just below the preferred layer down to the temp layer, only
            // when scanning is on and gaps remain; its reads pass false as the last argument,
            // unlike the first pass.
            while (scanOtherLayers && !remainingTimeIntervals.IsEmpty && (--layerIndex) >= MemoryCache.FirstLayer)
            {
                if (request.MaxValues > 0 && request.MaxValues <= result.Count)//Если указано ограничение количества значений и они были уже считаны. то не идем на нижний слой
                    break;
                if (IsLayerUsed(layerIndex))//Есть ли создаваемый слой кэширования
                {
                    // считываем то, что можно считать, и удаляем промежуток времени, по которому считали данные, из списка requiredIntreval                    
                    int maxValues = request.MaxValues > 0 ? request.MaxValues - result.Count : 0;
                    GetLayer(layerIndex).Read(result, remainingTimeIntervals, maxValues, ref boundsar, ref bounds, false);
                }
            }

            ItemResult reader = new ItemResult(this.ArchiveItemHandle);
            reader.Values = new PinValue[result.Count];
            result.Values.CopyTo(reader.Values, 0);
            // The trace lists at most 10000 characters of values and is built only when cache
            // logging is enabled.
            if (Cache.Server.Logger.CachedEnabled)
                Cache.Server.Logger.Trace("ReadFromCache", "Read for {0} ({1}) : {2}", ArchiveItemHandle, request, CollectionUtils.GetArrayString(reader.Values, 10000, "\n"));
            return reader;
        }

        /// <summary>
        /// Чтение обработанных данных из кэша
        /// </summary>
        /// <param name="request"></param>
        /// <param name="aggregate"></param>
        /// <returns></returns>
        public AggregateItemResult ReadCacheProcessed(AggregatesRequest request, AggregateType aggregate)
        {
            var initialPinValues = new List<PinValue>();
            // All values of the interval are read once and the full list is handed to the
            // aggregate handler for every bucket.
            initialPinValues.AddRange(ReadCache(request).Values);

            var reader = new AggregateItemResult(this.ArchiveItemHandle);
            // Bucket count is the length divided by the resample step, rounded up: 10 minutes at
            // 3-minute steps gives (10min - 1 tick) / 3min = 3, plus 1 = 4 buckets; exactly 9
            // minutes gives 3, and a zero-length interval gives 1.
            int count = (int)((request.Interval.Length.Ticks - 1) / request.ResampleInterval.Ticks) + 1;
            reader.Values = new PinValue[count];
            reader.Intervals = new Interval[count];
            ParameterWorkUpHandler resamplingHandler = new Algorithms().GetWorkUpHandler(aggregate);
            DateTime currentTime = request.Interval.Start;
            for (int i = 0; i < count; i++)
            {
                DateTime start = currentTime, end = currentTime + request.ResampleInterval;
                // A bucket gets a Good value stamped at its start when the handler returns a
                // PinValue with a non-null Value; anything else becomes a null value with
                // CommFailure quality.
                if (resamplingHandler.Invoke(initialPinValues, ref start, ref end, null, new ProcessingSettings()) is PinValue val && val.Value != null)
                    reader.Values[i] = new PinValue(val.Value, PinQuality.Good, currentTime);
                else
                    reader.Values[i] = new PinValue(null, PinQuality.CommFailure, currentTime);

                // The handler may move start and end by ref, so the stored interval is the one it
                // reports, not necessarily the nominal bucket.
                reader.Intervals[i] = new Interval(start, end);                

                currentTime += request.ResampleInterval;
            }
            return reader;
        }

        /// <summary>
        /// Записать значения
        /// </summary>
        /// <param name="layer">Слой кэширования</param>
        /// <param name="interval">Интервал</param>
        /// <param name="values">Массив значений</param>
        public void Write(int layer, Interval interval, PinValue[] values)
        {
            // Writes to unused layers are ignored.
            if (!IsLayerUsed(layer))//Если не создается слой кэширования, пропускае
                return;

            CacheLayer layerCache = GetLayer(layer);
            lock (_lockTimes)
            {
                // На всех слоях одинаковые времена кэшей, поэтому обрезку интервала достаточно провести один раз.

                DateTime lastTime;
                // Updatable items clip against the newest value being written, capped by the end
                // of the regions this layer already holds; read-only items clip against the stored
                // last time.
                if (Updatable)
                {
                    lastTime = values.Length > 0 ? values[values.Length - 1].Time : DateTime.MinValue;
                    DateTime cacheLastTime = layerCache.RegionsInterval.End;
                    if (cacheLastTime != DateTime.MinValue && lastTime > cacheLastTime)
                        lastTime = cacheLastTime;
                }
                else
                    lastTime = _lastTime;

                // An interval crossing lastTime is cut at lastTime, e.g. 10:00-11:00 with lastTime
                // 10:30 becomes 10:00-10:30; an interval starting after lastTime is dropped when
                // there are no values, otherwise replaced by the empty interval.
                if (interval.End > lastTime && interval.Start < lastTime)
                    interval = new Interval(interval.Start, lastTime);//Обрезаем
                else
                    if (interval.Start > lastTime)
                {
                    // unfortunately values overlaps with written region.
                    if (values.Length == 0)
                        return;
                    else
                        interval = Interval.EmptyInterval; // throw all to write to end
                }                    
            }
            // Layers with a duration only keep data newer than now minus that duration, and
            // intervals with no start time are left alone.
            if (layerCache.LayerDuration != TimeSpan.Zero && interval.Start != DateTime.MinValue)
            {
                DateTime startInterval = DateTime.UtcNow - layerCache.LayerDuration;
                //В слое заданы ограничений на интервал времени для считывания
                if (interval.Start < startInterval)//Начало интервала должно быть вне диапазона (для оптимизации  если считываем более ранние значения, то в нижних слоях все равнто искать не стоит)
                {
                    // With a 1h duration at 12:00 the limit is 11:00: 10:00-11:30 becomes
                    // 11:00-11:30, while 09:00-10:00 starts at the first value's time instead, or
                    // at 11:00 with no values, and its end is raised to the start if it would fall
                    // before it.
                    if (startInterval < interval.End)
                        interval.Start = startInterval;//Укорачиваем интервал
                    else
                    {
                        //Интервал слоя активно сдвигается в сторону текущего времени - может выйти так, что
                        //его правая граница будет больше предполагаемого времени, запрошенного пользователем
                        //Проверяем, нужно ли "сдвинуть" интервал в первого пришедшего значения
                        interval.Start = (values.Length > 0) ? values[0].Time : startInterval;
                        if (interval.End < interval.Start)
                            interval.End = interval.Start;
                    }
                }
            }
            // The lock is released for the layer write and taken again below, so time readers are
            // not held up by the write itself.
            layerCache.Write(interval, values);
            lock (_lockTimes)
            {
                // Read-only items extend their known range here, taking the first and last
                // elements as earliest and latest, so values are expected in time order.
                if (!Updatable && values.Length > 0 && values[values.Length - 1].Time > _lastTime)
                    _lastTime = values[values.Length - 1].Time;
                if (!Updatable && values.Length > 0)
                {
                    if (values[0].Time < _firstTime || _firstTime == DateTime.MinValue)
                        _firstTime = values[0].Time;
                }
            }
        }

        /// <summary>
        /// Записать значения в конец
        /// </summary>
        /// <param name="values">Записываемые значения</param>
        public void WriteToEnd(PinValue[] values)
        {
            // After StopRuntime, appends are ignored.
            if (_stopped)
            {
                return;
            }
            // Read-only items never take RT appends; their data arrives through Write.
            if (!Updatable)//Если нельзя выполнить запись в конец, выходим, только если это не провайдер (в провайдере мы записываем в конец, тк дополнения нового слоя в конец не делаем)
                return;

            if (values.Length == 0)
                return;
            DateTime lastTime = LastArchiveTimeCached;
            int startAppend = values.Length - 1;
            // Scans back from the end while values are older than the last archive time and keeps
            // everything up to the last value not older than it: with last time 10:00 and times
            // 10:01, 10:02, 09:59, the first two are kept.
            while (startAppend >= 0 && values[startAppend].Time < lastTime)
                startAppend--;
            if (startAppend < values.Length - 1)
            {
                string message = String.Format("!!!WriteToEnd {0} : LastTime = {1} Values = {2}", this, lastTime, CollectionUtils.GetArrayString(values, 1000, "\n"));
                if (Cache.Server.Logger.CachedEnabled)
                    Cache.Server.Logger.Trace("WriteToEnd", message);
                TimedTrace.WriteTimed(message);
                // When every value is older, the batch is only logged and nothing is written.
                if (startAppend < 0)
                    return;
                PinValue[] newValues = new PinValue[startAppend + 1];
                Array.Copy(values, newValues, startAppend + 1);
                values = newValues;
            }

            // The layer returns how many values it actually wrote, and that count is what goes
            // into both statistics.
            int count = WriteToEnd(MemoryCache.LayerRTData, values, null);
            _statistic.OnWrite(count);
            Cache.Server.Statistics.OnWrite(_archiveItemHandle, count);
            // The event reports the last element of the trimmed batch with layer 0.
            OnLastValueCachedChanged(values[values.Length - 1], 0);
        }

        /// <summary>
        /// Returns 0 for an unused layer; writtenValues is passed on to the layer as given, and
        /// null is allowed by the callers here.
        /// </summary>
        public int WriteToEnd(int layer, PinValue[] values, List<PinValue> writtenValues)
        {
            if (!IsLayerUsed(layer))
                return 0;
            return GetLayer(layer).WriteToEnd(values, writtenValues);
        }

        /// <summary>
        /// Закончить работу коллектора
        /// </summary>
        public void StopRuntime()
        {
            // Set before anything else so WriteToEnd and OnQuickEvent already ignore values while
            // the pin is being released.
            _stopped = true;
            RTLayer.StopRuntime();
            lock (_lockRequestData)
            {
                if (_connectedRTPin != null)
                {
                    // Unsubscribes before disposing so no further quick events reach this cache.
                    _connectedRTPin.PinValueChangedQuickHandler.Remove(this);
                    _connectedRTPin.Dispose();
                    _connectedRTPin = null;
                }
            }
        }

        /// <summary>
        /// Остановлен ли получение данных
        /// </summary>
        public bool Stopped
        {
            get
            {
                return this._stopped;
            }
        }

        /// <summary>
        /// Количество подгружаемых слоев
        /// </summary>
        public int CountLayers
        {
            get
            {
                return this._countLayers;
            }
        }

        /// <summary>
        /// Инициализирован ли коллектор
        /// </summary>
        public bool Inited
        {
            get
            {
                return _inited;
            }
            set
            {
                _inited = value;
            }
        }


        /// <summary>
        /// Нужно ли получить последнее значение у коллектора
        /// </summary>
        public bool RefreshLastTime
        {
            get
            {
                return _refreshLastTime;
            }
            set
            {
                _refreshLastTime = value;
            }
        }

        /// <summary>
        /// Обновить
        /// </summary>
        public void Update()
        {
            // Exceptions from the expiry check or any layer update are written to the trace and
            // not rethrown, so one failing cache does not break its caller.
            try
            {
                // Checked once without the lock as a cheap test and again under the lock, because
                // StopRuntime or another Update may clear the pin in between.
                if (_connectedRTPin != null)
                {
                    lock (_lockRequestData)
                    {
                        if (_connectedRTPin != null && _endReceiveRTData != DateTime.MinValue && DateTime.UtcNow > _endReceiveRTData)
                            DisconnectRTPin();
                    }
                }

                // Every layer is updated on each call, the temp and RT layers included.
                foreach (CacheLayer l in _layers)
                    l.Update();
            }
            catch (Exception exc)
            {
                TimedTrace.WriteException(false, exc, this);
            }
        }

        /// <summary>
        /// Must be called with _lockRequestData held; the state context entry is removed only when
        /// a context was obtained by GetStateContext.
        /// </summary>
        private void DisconnectRTPin()
        {
            if (_stateContext != null)
                _stateContext.RemoveRTPin(((ITreePinHlp)_archiveItemHandle.HostItem).GetPinIDInItem());
            _connectedRTPin.PinValueChangedQuickHandler.Remove(this);
            _connectedRTPin.Dispose();
            _connectedRTPin = null;
            _endReceiveRTData = DateTime.MinValue; //Обновляем до следующего запроса
        }

        /// <summary>
        /// Reads a point interval with bounds, preferring the RT layer and scanning the others,
        /// which ReadCache turns into a start at the raw layer.
        /// </summary>
        public PinValue GetMomentValue(DateTime time, ArchiveSearchType searchType)
        {
            PinValue[] values = Read(new Interval(time), true, 0, MemoryCache.LayerRTData, true, _readTimeOut);
            if (values.Length == 0)
                return null;
            switch (searchType)
            {
                case ArchiveSearchType.NearestBottom:
                {
                    // The values are in ascending time order, so the first hit from the end is the
                    // latest value at or before the time.
                    for (int i = values.Length - 1; i >= 0; i--)
                        if (values[i].Time <= time)
                            return values[i];
                    return null;
                }
                case ArchiveSearchType.NearestTop:
                {
                    // The first hit from the start is the earliest value at or after the time.
                    for (int i = 0; i < values.Length; i++)
                        if (values[i].Time >= time)
                            return values[i];
                    return null;
                }
                case ArchiveSearchType.Nearest:
                case ArchiveSearchType.Precise:
                {
                    int index = -1;
                    TimeSpan interval = TimeSpan.Zero;
                    for (int i = 0; i < values.Length; i++)
                    {
                        TimeSpan timeSpan = values[i].Time - time;
                        if (timeSpan.Ticks < 0)
                            timeSpan = TimeSpan.FromTicks(-timeSpan.Ticks);
                        // Picks the smallest absolute distance and keeps the earlier value on
                        // ties, since the comparison is strict; at 12:00 with values at 11:59:30
                        // and 12:00:40 the distances are 30s and 40s, so 11:59:30 wins.
                        if (index < 0 || timeSpan < interval)
                        {
                            index = i;
                            interval = timeSpan;
                        }
                    }
                    // Precise rejects the nearest value when it is more than
                    // DefaultPreciseTimeSpan (1 minute) away; the 30-second match above would be
                    // accepted.
                    if (index < 0 || (searchType == ArchiveSearchType.Precise && interval > DefaultPreciseTimeSpan))
                        return null;
                    else
                        return values[index];
                }
                default:
                    throw new ArgumentOutOfRangeException("searchType " + searchType);
            }
        }
        
        /// <summary>
        /// Largest distance a Precise lookup in GetMomentValue accepts.
        /// </summary>
        static readonly TimeSpan DefaultPreciseTimeSpan = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Можно ли обновлять
        /// </summary>
        public bool Updatable
        {
            get
            {
                return _updatable;
            }
        }

        public ArchiveParamType ArchiveParamType
        {
            get
            {
                return _archiveParamType;
            }
        }

        public TimeSpan PinUpdatePeriod
        {
            get
            {
                return _pinUpdatePeriod;
            }
        }

        /// <summary>
        /// Точность канала
        /// </summary>
        public TimeSpan TimePrecision
        {
            get
            {
                return _timePrecision;
            }
        }

        /// <summary>
        /// Можно ли записывать параллельно из нескольких мест
        /// </summary>
        public bool MultipleWrite
        {
            get
            {
                return _multipleWrite;
            }
        }

        /// <summary>
        /// Количество записей при последней чистке.
        /// </summary>
        /// <remarks>-1 - не очищался, 0 - очищен с указанием, что ничего не очищено</remarks>
        public int LastCleanupCount
        {
            get { return _lastCleanupCount; }
            set { _lastCleanupCount = value; }
        }

        /// <summary>
        /// Статистика данных сборника
        /// </summary>
        public PinDataStatistic Statistic
        {
            get { return _statistic; }
        }
        #region IQuickEventHandler<RTPin,PinValue> Members

        /// <summary>
        /// Each pin change goes to the temp layer, raises LastValueCachedChanged with layer -1 and
        /// counts one temp write; values arriving after StopRuntime are ignored.
        /// </summary>
        public void OnQuickEvent(RTPinHlp source, QuickEvent<RTPinHlp, PinValue> qEvent, PinValue arg)
        {
            if (_stopped)
            {
                return;
            }
            // Goes straight to the layer append, so unlike the RT path there is no Updatable check
            // and no trimming of older values here.
            WriteToEnd(MemoryCache.FirstLayer, new PinValue[] { arg }, null);
            OnLastValueCachedChanged(arg, MemoryCache.FirstLayer);
            Cache.Server.Statistics.OnWriteTemp(_archiveItemHandle, 1);
        }

        #endregion

        /// <summary>
        /// Clears every layer, the temp and RT layers included; times, statistics and the pin
        /// connection are left as they are.
        /// </summary>
        public void ClearData()
        {
            foreach (CacheLayer c in _layers)
                c.Clear();
        }
    }
}
