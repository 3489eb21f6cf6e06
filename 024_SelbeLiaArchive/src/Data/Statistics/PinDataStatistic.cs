/*
 * Keeps statistics for one archived pin. DataCacheStatistics maintains its stored-value count, and
 * writes tick a RateCounter created with a ten-minute span. From that rate and the pin's layer
 * settings it derives a predicted value count, and from the provider's bytes per value a predicted
 * size in megabytes.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;

namespace SelbeLia.Archive.Data.Statistics
{
    /// <summary>
    /// Статистика по архивируемому параметру
    /// </summary>
    [TypeConverter(typeof (PropDispNameTypeConverter))]
    public class PinDataStatistic
    {
        long _valuesCount;
        readonly PinCache _pin;

        public PinDataStatistic(PinCache pin)
        {
            _pin = pin;
        }

        [DisplayName("Кол-во значений в БД")]
        public long ValuesCount
        {
            get { return _valuesCount; }
            set { _valuesCount = value; }
        }

        RateCounter _writeCounter = new RateCounter(TimeSpan.FromMinutes(10));

        [Description("Количество записанных значений за минуту/Общее количество записанных значений")]
        public RateCounter WriteCounter
        {
            get { return _writeCounter; }
        }

        [Description("Прогнозируемое кол-во значений")]
        public int PredictableCount
        {
            get
            {
                // Projects the last period's writes over layer 1's MaxDuration. With a 600 s
                // period, 600 writes and a one-day MaxDuration, 86400/600 gives 144 periods, and
                // 600*144 gives 86400 values.
                ParamTypeLayerSettings rtPeriod = _pin.ArchiveParamType.GetLayerSettings(1);
                double intervalCount = rtPeriod.MaxDuration.TotalSeconds / _writeCounter.Period.TotalSeconds;
                int result = (int)(_writeCounter.LastPeriodCount * intervalCount);

                // Writes per second in the last period; 600 writes over 600 s gives 1.0.
                double averageTimeSpan = _writeCounter.LastPeriodCount / _writeCounter.Period.TotalSeconds;

                int predictable = 0;
                if (_pin.IsLayerUsed(1))
                    predictable += result;

                // For each used layer from CountBaseLayers up, the values per layer period are the
                // rate times that period, capped at 4. That figure is multiplied by the number of
                // periods in the layer's MaxDuration; settings are indexed by i minus
                // CountBaseLayers. At 1 write/s, a 60 s period and a one-hour MaxDuration give
                // min(4,60)*60 = 240.
                for (int i = _pin.Cache.CountBaseLayers; i < _pin.Cache.CountAnalogLayers; i++)
                {
                    if (_pin.IsLayerUsed(i))
                    {
                        ParamTypeLayerSettings layerSettings = _pin.ArchiveParamType.GetLayerSettings(i);
                        TimeSpan layerPeriod = _pin.Cache.Server.SystemSettings.DataLayersSettings.TypeDataLayerSettings[i - _pin.Cache.CountBaseLayers].Period;

                        // Предполагаемое количество значений на слое
                        double layerIntervalCount = layerSettings.MaxDuration.TotalSeconds / layerPeriod.TotalSeconds;

                        predictable += (int)(Math.Min(4, averageTimeSpan * layerPeriod.TotalSeconds) * layerIntervalCount);
                    }
                }

                return predictable;
            }
        }

        [Description("Прогнозируемый объем в БД")]
        public double PredictableSize
        {
            // Zero when the pin has no provider or the provider's ValueSize is 0. Otherwise bytes
            // per value times the predicted count, converted to megabytes.
            get { return _pin.Provider == null || _pin.Provider.Statistics.ValueSize == 0 ?
                                                               0 : (double)_pin.Provider.Statistics.ValueSize * PredictableCount / 1024 / 1024; }
        }

        [Browsable(false)]
        public PinCache Pin
        {
            get { return _pin; }
        }

        public void OnWrite(int count)
        {
            WriteCounter.Tick(count);
        }

        public override string ToString()
        {
            // Arguments are passed as count, counter, pin, size, but the format places size ({3})
            // before pin ({2}).
            return String.Format("в БД {0}, записано {1}, прогноз {3}Mb - {2}", _valuesCount, WriteCounter, _pin, (int)PredictableSize);
        }
    }
}
