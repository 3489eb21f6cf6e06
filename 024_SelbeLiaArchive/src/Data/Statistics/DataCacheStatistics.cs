/*
 * Collects the archive's runtime statistics for a property grid. Counters are ticked by the On*
 * methods as values are stored, written, filtered, requested and cleaned. Other properties are
 * computed on each read by scanning the server's memory cache. GetProperties appends one read-only
 * entry per analog layer and one per provider that has statistics. The constructor subscribes to
 * the server's NewRequestAdded event to keep a short list of recent request statistics, and that
 * list is locked whenever it is read or changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Providers;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Hlp.Archive;

namespace SelbeLia.Archive.Data.Statistics
{
    [TypeConverter(typeof (PropDispNameTypeConverter))]
    public class DataCacheStatistics : CustomTypeDescriptorBase
    {
        private readonly DataServer _server;
        /// <summary>
        /// The handler removes an entry only when Count is already above this before adding, so the
        /// list settles at 21 entries: at 20 it grows to 21, and at 21 it drops one and adds one.
        /// </summary>
        private const int MaxLastRequests = 20;

        private RateCounter _storeCounter = new RateCounter();
        private RateCounter _writeCounter = new RateCounter();
        private RateCounter _writeTempCounter = new RateCounter();

        private FailRateCounter _requestsCounter = new FailRateCounter();
        private List<DataRequestStatistics> _lastRequests = new List<DataRequestStatistics>();

        private RateCounter _filteredCounter = new RateCounter();

        private RateCounter _cleanupCounter = new RateCounter();
        private RateCounter _cleanupByOverflowCounter = new RateCounter();
        private RateCounter _cleanupNonExistsCounter = new RateCounter();
        private RateCounter _cleanupNonExistsCounterItems = new RateCounter();

        /// <summary>
        /// These counts are replaced together by SetParametersToDeleteCount and are read by
        /// PercentParametersToClean and Cleaning.
        /// </summary>
        private int _parameterToDeleteCountInitial;
        private int _parameterToDeleteCountCurrent;

        /// <summary>
        /// Default size of the top lists, both here and in
        /// DataProviderStatistics.TopPredictableSpaceItems.
        /// </summary>
        private int _countTopItems = 10;

        public DataCacheStatistics(DataServer server)
        {
            _server = server;
            _server.NewRequestAdded += _server_NewRequestAdded;
        }

        #region Свойства

        [Category("Общие")]
        [DisplayName("Кол-во параметров")]
        [Description("Количество архивируемых параметров в проекте")]
        public int ItemsCount
        {
            get { return _server.MemoryCache.Items.Length; }
        }

        [Category("Общие")]
        [DisplayName("Неинициализированные параметры")]
        [Description("Количество параметров, ожидающих инициализацию")]
        public int ParametersWaitingForInit
        {
            get
            {
                int result = 0;
                foreach (PinCache pin in _server.MemoryCache.Items)
                    if (pin.Updatable && !pin.Inited || pin.RefreshLastTime)
                        result++;
                return result;
            }
        }

        [Category("Общие")]
        [DisplayName("Обновляемые параметры")]
        [Description("Количество параметров, по которым выполняется запись на данном компьютере")]
        public int ParametersUpdatable
        {
            get
            {
                int result = 0;
                foreach (PinCache pin in _server.MemoryCache.Items)
                    if (pin.Updatable)
                        result++;
                return result;
            }
        }

        [Category("Запись")]
        [DisplayName("Параметры по частоте")]
        [Description("Параметры, по которым за последнюю минуту записано больше всего значений")]
        public PinDataStatistic[] TopRateItems
        {
            get
            {
                PinCache[] cache = _server.MemoryCache.Items;
                // Sort cache
                Array.Sort(cache,
                           (x, y) =>
                               {
                                   if (x == y)
                                       return 0;

                                   double diff = y.Statistic.WriteCounter.LastPeriodCount -
                                                 x.Statistic.WriteCounter.LastPeriodCount;
                                   return diff > 0 ? 1 : (diff < 0 ? -1 : 0);
                               });

                // Convert top items to statistic items
                PinDataStatistic[] result = new PinDataStatistic[Math.Min(CountTopItems, cache.Length)];
                for (int i = 0; i < result.Length; i++)
                    result[i] = cache[i].Statistic;

                return result;
            }
        }

        [Category("Запись")]
        [DisplayName("Параметры по количеству")]
        [Description("Параметры, по которым в БД больше всего значений")]
        public PinDataStatistic[] TopAllCountItems
        {
            get
            {
                PinCache[] cache = GetSortedByAllCount();
                // Convert top items to statistic items
                PinDataStatistic[] result = new PinDataStatistic[Math.Min(CountTopItems, cache.Length)];
                for (int i = 0; i < result.Length; i++)
                    result[i] = cache[i].Statistic;

                return result;
            }
        }

        [Browsable(false)]
        public PinCache[] GetSortedByAllCount()
        {
            PinCache[] cache = _server.MemoryCache.Items;
            // Sort cache
            Array.Sort(cache,
                       (x, y) =>
                           {
                               if (x == y)
                                   return 0;

                               long diff = y.Statistic.ValuesCount - x.Statistic.ValuesCount;
                               return diff > 0 ? 1 : (diff < 0 ? -1 : 0);
                           });
            return cache;
        }

        [Category("Запись")]
        [DisplayName("Параметры для статистики")]
        [Description("Количество параметров, выдаваемых в статистике 'Параметры по частоте'/'Параметры по количеству'")]
        public int CountTopItems
        {
            get { return _countTopItems; }
            set { _countTopItems = value; }
        }

        [Category("Запись")]
        [DisplayName("Фильтрация параметров")]
        [Description("Отфильтровано за минуту/отфильтровано всего. Фильтрация проводится при переполнении очереди записи")]
        public RateCounter FilteredCounter
        {
            get { return _filteredCounter; }
        }

        [Category("Запись")]
        [DisplayName("Загруженность очереди записи,%")]
        [Description("Значения > 100 указыавют на невозможность сохранить все данные в БД")]
        public double QueueExtent
        {
            get
            {
                int result = 0;
                foreach (PinCache pinCache in _server.MemoryCache.Items)
                    if (pinCache.Updatable)
                        result = Math.Max(result, pinCache.RTLayer.PointsCount);
                // Takes the largest RT-layer point count among updatable pins as a percentage of
                // 10000 points, so a pin holding 15000 points reads as 150.
                return (result*100.0)/10000.0;
            }
        }

        [Category("Запись")]
        [DisplayName("Запись в БД")]
        [Description("Количество записанных значений за минуту/Общее количество записанных значений")]
        public RateCounter StoreCounter
        {
            get { return _storeCounter; }
        }

        [Category("Запись")]
        [DisplayName("Запись в кэш")]
        [Description("Количество записанных значений за минуту/Общее количество записанных значений")]
        public RateCounter WriteCounter
        {
            get { return _writeCounter; }
        }

        [Category("Запись")]
        [DisplayName("Временных значений")]
        [Description("Количество временных значений за минуту/Общее количество временных значений")]
        public RateCounter WriteTempCounter
        {
            get { return _writeTempCounter; }
        }

        [Category("Чтение")]
        [DisplayName("Кол-во запросов")]
        [Description("Количество запросов, ожидающих обработки")]
        public int RequestsCount
        {
            get { return _server.RequestsCount; }
        }

        [Category("Чтение")]
        [DisplayName("Запросы")]
        [Description("Последние полученные запросы")]
        public DataRequestStatistics[] LastRequests
        {
            get
            {
                // Copies the list under the same lock the event handler takes, so the caller can
                // enumerate the copy while new requests keep arriving.
                lock (_lastRequests)
                    return _lastRequests.ToArray();
            }
        }

        [Category("Чтение")]
        [DisplayName("Обработанные запросы")]
        [Description("Количество обработанных запросов (потребовавших чтения из БД/всего запросов)")]
        public FailRateCounter RequestCounter
        {
            get { return _requestsCounter; }
        }

        [Category("Очистка")]
        [DisplayName("Загруженность очереди очистки,%")]
        [Description("Количество параметров, подлежащих очистке (% от общего числа)")]
        public double PercentParametersToClean
        {
            get
            {
                // Считаем процент - сколько должно быть удалено/сколько уже удалено    
                int initial = _parameterToDeleteCountInitial;
                int current = _parameterToDeleteCountCurrent;

                foreach (PinCache pinCache in _server.MemoryCache.Items)
                    if (pinCache.Updatable && pinCache.Provider is MSSQLDataProvider)
                    {
                        initial++;
                        if (pinCache.LastCleanupCount > 10000)
                            current++;
                    }

                // Returns 0 instead of dividing when there are no such pins and no counts have
                // been set.
                if (initial != 0)
                    return (current*100.0)/initial;
                return 0;
            }
        }

        [Category("Очистка")]
        [DisplayName("Очищаемые параметры")]
        [Description(
            "Количество параметров, очищаемых в данный момент/количество всего; количество параметров, подлежащих удалению/количество всего"
            )]
        public string Cleaning
        {
            get
            {
                int initial = 0;
                int current = 0;

                foreach (PinCache pinCache in _server.MemoryCache.Items)
                    if (pinCache.Updatable && pinCache.Provider is MSSQLDataProvider)
                    {
                        initial++;
                        // This test is inclusive, so a pin whose last cleanup removed exactly
                        // 10000 values counts here but not in PercentParametersToClean.
                        if (pinCache.LastCleanupCount >= 10000)
                            current++;
                    }
                // The first pair counts only live pins; the to-delete pair shows the stored values
                // unchanged.
                return string.Format("{0}/{1} Удалить {2}/{3}", current, initial, _parameterToDeleteCountCurrent,
                                     _parameterToDeleteCountInitial);
            }
        }

        [Category("Очистка")]
        [DisplayName("Удалено значений")]
        [Description("Удалено значений за минуту/всего")]
        public RateCounter CleanupCounter
        {
            get { return _cleanupCounter; }
        }

        [Category("Очистка")]
        [DisplayName("Удалено по переполнению")]
        [Description("Удалено значений в результате переполняния БД за минуту/всего")]
        public RateCounter CleanupByOverflowCounter
        {
            get { return _cleanupByOverflowCounter; }
        }

        [Category("Очистка")]
        [DisplayName("Удалено значений удаленных параметров")]
        [Description("Удалено значений за минуту/всего")]
        public RateCounter CleanupNonExistsCounter
        {
            get { return _cleanupNonExistsCounter; }
        }

        [Category("Очистка")]
        [DisplayName("Удалено параметров")]
        [Description("Удалено параметров за минуту/всего")]
        public RateCounter CleanupNonExistsCounterItems
        {
            get { return _cleanupNonExistsCounterItems; }
        }

        string GetLayerName(int layer)
        {
            // Layers -1, 0 and 1 have fixed names. From 2 upward the name comes from the type data
            // layer settings offset by 2, so layer 3 reads TypeDataLayerSettings[1].
            if (layer == -1)
                return "Временный";
            if (layer == 0)
                return "Запись";
            if (layer == 1)
                return "Основной";
            return _server.SystemSettings.DataLayersSettings.TypeDataLayerSettings[layer - 2].Name;
        }

        #endregion

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);

            // Passing true skips this custom descriptor, so the call returns the declared
            // properties without recursing into GetProperties.
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this, attributes, true))
                result.Add(descriptor);

            // Each analog layer gets a read-only entry grouped under "Слои". Each entry wraps a
            // LayerPropertyDescriptor that computes its totals when read.
            for (int i = 0; i < _server.MemoryCache.CountAnalogLayers; i++)
            {
                // Statistic object for layer
                var descriptor = new LayerPropertyDescriptor(_server.MemoryCache, i);
                // Layer property
                var layerDescriptor = new ReadOnlyPropertyDescriptor(descriptor, GetLayerName(i), "Слои", null);
                result.Add(layerDescriptor);
            }

            // Providers whose Statistics is null get no entry.
            foreach (DataProviderBase provider in _server.Providers)
                if (provider.Statistics != null)
                {
                    ReadOnlyPropertyDescriptor providerDescriptor =
                        new ReadOnlyPropertyDescriptor(provider.Statistics, provider.Name, "Места хранения", null);
                    result.Add(providerDescriptor);
                }
            return result;
        }

        void _server_NewRequestAdded(object sender, DataRequestBase request)
        {
            lock (_lastRequests)
            {
                // Removes the oldest entry first, so the list stays in arrival order.
                if (_lastRequests.Count > MaxLastRequests)
                    _lastRequests.RemoveAt(0);
                _lastRequests.Add(request.Statistics);
            }
        }

        #region Events

        /// <summary>
        /// Ticks the global store counter and adds count to the pin's stored-value count; layer is
        /// not used. Items missing from the memory cache still count in the global total.
        /// </summary>
        public void OnStoreValues(IArchiveItemHandle archiveItem, int layer, int count)
        {
            // Общая статистика
            _storeCounter.Tick(count);

            // Статистика отдельного параметра
            PinCache pin = _server.MemoryCache.TryGetValue(archiveItem);
            if (pin != null)
                pin.Statistic.ValuesCount += count;
        }

        public void OnWrite(IArchiveItemHandle archiveItem, int count)
        {
            _writeCounter.Tick(count);
        }

        public void OnWriteTemp(IArchiveItemHandle archiveItem, int count)
        {
            _writeTempCounter.Tick(count);
        }

        public void OnRequest(DataRequestBase request, bool allDone)
        {
            // A false allDone is recorded as a fail tick on the same counter.
            if (allDone)
                _requestsCounter.Tick();
            else
                _requestsCounter.FailTick();
        }

        /// <summary>
        /// Records the number of values dropped: 120 filtered down to 100 ticks 20.
        /// </summary>
        public void OnFilterRTValues(PinCache pinCache, int count, int newCount)
        {
            _filteredCounter.Tick(count - newCount);
        }

        /// <summary>
        /// Subtracting keeps the pin's ValuesCount, and so the GetSortedByAllCount order, in line
        /// with what remains stored. A null pinCache updates only the global counter.
        /// </summary>
        public void OnCleanup(PinCache pinCache, int count)
        {
            // Общая статистика очистки записей
            CleanupCounter.Tick(count);
            // Статистика отдельного параметра - количество в лоокапе становится меньше
            if (pinCache != null)
                pinCache.Statistic.ValuesCount -= count;
        }

        public void OnCleanupNonExists(int itemID, int count)
        {
            // Статистика очистки записей удаленных параметров
            CleanupNonExistsCounter.Tick(count);
        }

        /// <summary>
        /// Ticks once per removed item; neither argument is used.
        /// </summary>
        public void OnCleanupNonExistsItem(int itemID, int allCount)
        {
            // Статистика очистки параметров удаленных параметров
            CleanupNonExistsCounterItems.Tick(1);
        }

        /// <summary>
        /// Replaces both counts rather than accumulating them; PercentParametersToClean adds live
        /// pin counts on top of these.
        /// </summary>
        public void SetParametersToDeleteCount(int initial, int current)
        {
            _parameterToDeleteCountInitial = initial;
            _parameterToDeleteCountCurrent = current;
        }

        /// <summary>
        /// Same bookkeeping as OnCleanup, but ticks the overflow counter.
        /// </summary>
        public void OnCleanupByOverflow(PinCache pinCache, int count)
        {
            // Общая статистика очистки записей
            CleanupByOverflowCounter.Tick(count);
            // Статистика отдельного параметра - количество в лоокапе становится меньше
            if (pinCache != null)
                pinCache.Statistic.ValuesCount -= count;
        }

        #endregion
    }
}
