/*
 * Times operations bracketed by `OnBegin` and `OnEnd`, summing durations and processed-value
 * counts both for the current period and over the whole lifetime. When `OnEnd` finds that the
 * period has elapsed, it publishes the period's averages and value count, then resets the period
 * sums. Between publications, `Average`, `AverageValue` and `CountValue` keep showing the last
 * published figures. `Min`/`Max` track the running period.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library.Interop;

namespace AlvaVio.Library.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class PeriodCounter
    {
        /// <summary>
        /// A zero or negative period makes every `OnEnd` publish from sums that are never reset.
        /// </summary>
        private TimeSpan _period;

        public PeriodCounter()
            : this(TimeSpan.FromMinutes(10))
        {
        }

        public PeriodCounter(TimeSpan period)
        {
            _period = period;
        }

        /// <summary>
        /// Период подсчета
        /// </summary>
        [DisplayName("Период подсчета")]
        public TimeSpan Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }
        /// <summary>
        /// `MinValue` means no period has begun yet; the first `OnBegin` replaces it.
        /// </summary>
        protected DateTime _periodStart = DateTime.MinValue;

        private double _sum;
        private double _sumAll;
        private long _count;
        private long _countAll;
        private long _countValueCurrent;
        private long _countValueAll;
        private long _countValue;
        private double _average;
        private double _averageValue;
        HighPerformanceTimer timer = new HighPerformanceTimer();
        /// <summary>
        /// -1 means no sample yet, so `Min` and `Max` read -1 before the first `OnEnd`.
        /// </summary>
        private double _min=-1, _max=-1;
        private double _minCur = -1, _maxCur = -1;
        private double _lastDuration = 0;
        /// <summary>
        /// Средняя продолжительность
        /// </summary>
        [DisplayName("Среднее время(мс)")]
        public int Average
        {
            // Returns the last published period average, truncated to whole milliseconds, or 0
            // before the first publication.
            get
            {
                return (int)_average;
            }
        }
        /// <summary>
        /// Средняя продолжительность
        /// </summary>
        [DisplayName("Среднее общее(мс)")]
        public int AverageAll
        {
            get
            {
                // Guards the division when nothing has been recorded yet.
                if(_countAll <=0)
                    return 0;

                return (int)(_sumAll/_countAll);
            }
        }

        /// <summary>
        /// Средняя продолжительность
        /// </summary>
        [DisplayName("Среднее время на значение (мс)")]
        public string AverageValue
        {
            get
            {
                // Shows the average duration per processed value from the last publication, with
                // two decimals.
                return (_averageValue).ToString("f2");
            }
        }

        /// <summary>
        /// Средняя продолжительность
        /// </summary>
        [DisplayName("Среднее время на значение общее(мс)")]
        public int AverageValueAll
        {
            get
            {
                // Guards the division when no values have been recorded yet.
                if (_countValueAll<=0)
                    return 0;

                return (int)(_sumAll / _countValueAll);
            }
        }

        /// <summary>
        /// Минимальная продолжительность
        /// </summary>
        [DisplayName("Минимальное время запроса(мс)")]
        public int Min
        {
            get
            {
                return (int)_min;
            }
        }
        /// <summary>
        /// Максимальная продолжительность
        /// </summary>
        [DisplayName("Максимальное время запроса(мс)")]
        public int Max
        {
            get
            {
                return (int)_max;
            }
        }

        /// <summary>
        /// Количество запросов за период
        /// </summary>
        [DisplayName("Количество запросов за период")]
        public long Count
        {
            get
            {
                return _count;
            }
        }
        /// <summary>
        /// Количество элементов за период
        /// </summary>
        [DisplayName("За период")]
        public long CountValue
        {
            get
            {
                return _countValue;
            }
        }


        /// <summary>
        /// Общее количество элементов
        /// </summary>
        [DisplayName("Всего")]
        public long CountValueAll
        {
            get
            {
                return _countValueAll;
            }
        }

        /// <summary>
        /// Общее количество запросов
        /// </summary>
        [DisplayName("Всего запросов")]
        public long CountAll
        {
            get
            {
                return _countAll;
            }
        }

        /// <summary>
        /// Продолжительность последнего запроса
        /// </summary>
        [DisplayName("Последний запрос(мс)")]
        public int LastDuration
        {
            get
            {
                return (int)_lastDuration;
            }
        }


        /// <summary>
        /// Only the first call anchors the period start. Every call restarts the timer, so a second
        /// `OnBegin` before `OnEnd` discards the earlier start.
        /// </summary>
        public void OnBegin()
        {
            if (_periodStart == DateTime.MinValue)
                _periodStart = DateTime.UtcNow;

            timer.Start();
        }

        /// <summary>
        /// `value` is the number of items the measured operation handled, used for per-value
        /// averages. When `timer.Started` is false, nothing is recorded.
        /// </summary>
        public void OnEnd(long value)
        {
            if(!timer.Started)
                return;

            double duration = timer.DurationInterval.TotalMilliseconds;
            // The `<0` tests make the first sample of a period initialize both extremes.
            if (duration > _maxCur || _maxCur<0) _maxCur = duration;
            if (duration < _minCur || _minCur<0) _minCur = duration;

            _lastDuration = duration;


            _sum += duration;
            _sumAll += duration;
            _count++;
            _countAll++;

            _countValueCurrent += value;
            _countValueAll += value;

            // Published on every call, so right after a rollover the extremes restart from the
            // next sample.
            _min = _minCur;
            _max = _maxCur;

            if (_period>TimeSpan.Zero)
            {
                // Rollover is checked only here, so an idle counter keeps its old figures. For
                // example, durations 10, 20, 30 and 40 ms with values 1, 1, 2 and 0 publish an
                // `Average` of 100/4 = 25 and an `AverageValue` of 100/4 = 25.00.
                if (DateTime.UtcNow - _periodStart > _period)
                {
                    // `_count` is at least 1 here because it was incremented above.
                    _average = _sum / _count;
                    _averageValue = _countValueCurrent == 0 ? 0 : _sum / _countValueCurrent;
                    _countValue = _countValueCurrent;

                    _sum = 0;
                    _count = 0;
                    _countValueCurrent = 0;
                    _minCur = -1;
                    _maxCur = -1;
                    _periodStart = DateTime.UtcNow;
                }
            }
            else
            {
                // Without a period, the averages are recomputed on each call from sums that keep
                // growing.
                _average = _sum / _count;
                _averageValue = _countValueCurrent == 0 ? 0 : _sum / _countValueCurrent;
                _countValue = _countValueCurrent;
            }
           

        }


        public override string ToString()
        {
            return string.Format("Среднее {0}({1}), на значение {2}({3}) (мин={4} макс={5}) всего {6}/{7}",
                Average, AverageAll, AverageValue, AverageValueAll, Min, Max, _countAll, _countValueAll
                );
        }

    }
}
