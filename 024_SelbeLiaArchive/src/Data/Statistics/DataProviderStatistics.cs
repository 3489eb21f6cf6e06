/*
 * Holds one data provider's storage statistics. Some values are set from outside: value count,
 * used space, values to clean and the write-stop threshold. Four period counters cover write,
 * read, cleanup and statistics reads. Derived display properties include bytes per value, fill
 * percentage and a predicted database size summed over the provider's pins. DataCacheStatistics
 * shows an instance under the provider's name, and ToString gives a one-line summary.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;
using SelbeLia.Archive.Data.Cache;

namespace SelbeLia.Archive.Data.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class DataProviderStatistics
    {
        private long _allValuesCount;
        private double _usedSpace;
        private double _maxUsedSpace;
        private long _countValuesToClean;
        private int _stopWriteOnOverflow;

        protected readonly Providers.DataProviderBase _provider;

        public DataProviderStatistics(Providers.DataProviderBase provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Defaults to one day.
        /// </summary>
        private TimeSpan _refreshPeriod = TimeSpan.FromDays(1);

        [DisplayName("Период подсчета")]
        public TimeSpan RefreshPeriod
        {
            get
            {
                return _refreshPeriod;
            }
            set
            {
                _refreshPeriod = value;
            }
        }   

        [DisplayName("Всего значений в БД")]
        public long DBValuesCount
        {
            get { return _allValuesCount; }
        }

        [Browsable(false)]
        public long AllValuesCount
        {
            get { return _allValuesCount; }
            set { _allValuesCount = value; }
        }

        [Browsable(false)]
        public double UsedSpace
        {
            get { return _usedSpace; }
            set { _usedSpace = value; }
        }

        [DisplayName("Ограничение размера БД (Мб)")]
        public double MaxUsedSpace
        {
            get { return _maxUsedSpace; }
            set
            {
                // A limit under 10 MB is stored as 0, which makes Overhead report 0.
                if (value < 10)
                    _maxUsedSpace = 0;
                else
                _maxUsedSpace = value;
            }
        }

        [DisplayName("Размер одного значения (байт)")]
        public int ValueSize
        {
            // Bytes per stored value: used megabytes times 1024*1024 divided by the value count,
            // truncated. For example, 2 MB over 1000 values gives 2097. With no values the result
            // is 0, which makes PinDataStatistic.PredictableSize return 0 for this provider's
            // pins.
            get { return (int)(_allValuesCount == 0 ? 0 : UsedSpace * 1024 * 1024 / _allValuesCount); }
        }

        [DisplayName("Размер БД (Мб)")]
        public string UsedSpaceText
        {
            get { return String.Format("{0:f2}", _usedSpace); }
        }

        [DisplayName("Заполненность, %")]
        public int Overhead
        {
            // Truncated percentage of the limit: 450 of 1000 MB gives 45.
            get { return MaxUsedSpace == 0 ? 0 : (int)(UsedSpace * 100 / MaxUsedSpace); }
        }

        [DisplayName("Количество значений, которые нужно удалить")]
        public long CountValuesToClean
        {
            get { return _countValuesToClean; }
            set { _countValuesToClean = value; }
        }

        [DisplayName("Запись")]
        public PeriodCounter WriteCounter
        {
            get { return _writeCounter; }
        }

        [DisplayName("Чтение")]
        public PeriodCounter ReadCounter
        {
            get { return _readCounter; }
        }

        [DisplayName("Очистка")]
        public PeriodCounter CleanCounter
        {
            get { return _cleanCounter; }
        }

        [DisplayName("Чтение статистики")]
        public PeriodCounter StatisticCounter
        {
            get { return _statisticCounter; }
        }

        [DisplayName("Прогнозируемый размер БД (Мб)")]
        public string PredictableSpace
        {
            get
            {
                double size = 0;
                // Sums each pin's PredictableSize, which is in megabytes, and formats the total to
                // two decimals.
                foreach (PinCache cache in _provider.Parameters)
                    size += cache.Statistic.PredictableSize;
                return String.Format("{0:f2}", size);
            }
        }

        [DisplayName("Параметры по прогнозируемому объему")]
        public PinDataStatistic[] TopPredictableSpaceItems
        {
            get
            {
                PinCache[] cache = _provider.Parameters;
                // Sort cache
                Array.Sort(cache,
                           (x, y) =>
                           {
                               double diff = y.Statistic.PredictableSize - x.Statistic.PredictableSize;
                               return diff > 0 ? 1 : (diff < 0 ? -1 : 0);
                           });

                // Convert top items to statistic items
                PinDataStatistic[] result = new PinDataStatistic[Math.Min(_provider.Server.Statistics.CountTopItems, cache.Length)];
                for (int i = 0; i < result.Length; i++)
                    result[i] = cache[i].Statistic;

                return result;
            }
        }

        [DisplayName("Останавливать запись при заполнении более чем (%)")]
        public int StopWriteOnOverflow
        {
            get { return _stopWriteOnOverflow; }
            set { _stopWriteOnOverflow = value; }
        }

        public override string ToString()
        {
            // Used space is truncated to whole megabytes. Each counter contributes its Average and
            // AverageValue, which the text labels per batch and per value in milliseconds.
            return String.Format("Объем {0}Мб ({1}%), Запись {2}/{3}мс, Чтение {4}/{5}мс, Очистка {6}/{7}мс (на пакет/значение), Удалить {8}", (int)_usedSpace, Overhead,
                                 _writeCounter.Average, _writeCounter.AverageValue,
                                 _readCounter.Average, _readCounter.AverageValue,
                                 _cleanCounter.Average, _cleanCounter.AverageValue,
                                 _countValuesToClean);
        }

        #region Counters
        private PeriodCounter _writeCounter = new PeriodCounter();

        private PeriodCounter _readCounter = new PeriodCounter();

        private PeriodCounter _cleanCounter = new PeriodCounter();

        private PeriodCounter _statisticCounter = new PeriodCounter();

        #endregion Counters
    }
}
