using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Archive.Common;
using AlvaVio.Library.Statistics;

namespace SelbeLia.Archive.Events.Statistics
{
    /// <summary>
    /// Статистика очистки
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class CleaningStatistics
    {
        /// <summary>
        /// Both tables get their own size statistic so that data and change-cache limits are
        /// tracked independently.
        /// </summary>
        private readonly TableStatistic _dataTable;
        private readonly TableStatistic _cacheTable;
        /// <summary>
        /// All four cleanup counters use a ten-day period, so cleanups that run roughly once a day
        /// still show several occurrences.
        /// </summary>
        private readonly PeriodCounter _dataByTime = new PeriodCounter(TimeSpan.FromDays(10));
        private readonly PeriodCounter _cacheByTime = new PeriodCounter(TimeSpan.FromDays(10));
        private readonly PeriodCounter _dataByCount = new PeriodCounter(TimeSpan.FromDays(10));
        private readonly PeriodCounter _cacheByCount = new PeriodCounter(TimeSpan.FromDays(10));

        /// <summary>
        /// The argument order is cache first, then data. Swapping the two values at a call site
        /// would silently attach each limit to the wrong table.
        /// </summary>
        public CleaningStatistics(double maxCacheSpaceUsed, double maxDataSpaceUsed)
        {
            _cacheTable = new TableStatistic(maxCacheSpaceUsed);
            _dataTable = new TableStatistic(maxDataSpaceUsed);
        }

        /// <summary>
        /// Число очисток данных по времени
        /// </summary>
        [DisplayName("Очистка записей")]
        public PeriodCounter DataByTime => _dataByTime;

        /// <summary>
        /// Число очисток кэша по времени
        /// </summary>
        [DisplayName("Очистка кеша изменений")]
        public PeriodCounter CacheByTime => _cacheByTime;
        
        /// <summary>
        /// Число очисток данных по количеству записей
        /// </summary>
        [DisplayName("Очистка сообщений по переполнению")]
        public PeriodCounter DataByCount => _dataByCount;

        /// <summary>
        /// Число очисток кэша по количеству записей
        /// </summary>
        [DisplayName("Очистка кеша изменений по переполнению")]
        public PeriodCounter CacheByCount => _cacheByCount;

        /// <summary>
        /// Статистика очистки таблицы данных
        /// </summary>
        [DisplayName("Таблица сообщений")]
        public TableStatistic DataTable => _dataTable;

        /// <summary>
        /// Статистика очистки таблицы кэша
        /// </summary>
        [DisplayName("Таблица кеша изменений")]
        public TableStatistic CacheTable => _cacheTable;

        /// <summary>
        /// An empty string keeps the property grid from printing the type name next to the
        /// expandable node.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
