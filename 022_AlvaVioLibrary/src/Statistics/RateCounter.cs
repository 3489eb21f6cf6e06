/*
 * Rolls the count over lazily: `Tick`, `Period` and `LastPeriodCount` each call `Check`, which
 * runs `Calc` once more than `_period` has passed since the period start. `Calc` stores the
 * finished period's count and its real length, and `LastPeriodCount` divides one by the other to
 * get events per minute.
 */
using System;
using System.ComponentModel;

namespace AlvaVio.Library.Statistics
{
    /// <summary>
    /// Класс для измерения скорости повторения события (запросов/обновлений/и т п) в минуту.
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class RateCounter
    {
        private TimeSpan _period;

        public RateCounter()
            : this(TimeSpan.FromMinutes(10))
        {
        }

        public RateCounter(TimeSpan period)
        {
            _period = period;
        }

        /// <summary>
        /// Период подсчета
        /// </summary>
        [DisplayName("Период подсчета")]
        public TimeSpan Period
        {
            // The getter itself may roll the period over, which derived classes rely on when they
            // read `Period`.
            get 
            { 
                Check();
                return _period; 
            }
            set 
            { 
                _period = value; 
            }
        }
        /// <summary>
        /// `MinValue` makes the very first `Check` roll over immediately, starting the first real
        /// period with a stored count of 0.
        /// </summary>
        protected DateTime _periodStart = DateTime.MinValue;

        private TimeSpan _realPeriod;
        private int _lastPeriodCount;
        private int _count;
        private int _allCount;

        /// <summary>
        /// Количество запросов данных за период.
        /// </summary>
        [DisplayName("За период")]
        public double LastPeriodCount
        {
            get
            {
                Check();
                // For example, 30 events over a real period of 12 minutes give 2.5 per minute.
                if (_lastPeriodCount == 0 || _realPeriod == TimeSpan.MinValue)
                    return 0;

                return (double)(_lastPeriodCount) / _realPeriod.TotalMinutes;
            }
        }

        /// <summary>
        /// Общее колличество запросов.
        /// </summary>
        [DisplayName("Всего")]
        public int AllCount
        {
            get
            {
                return _allCount;
            }
        }

        /// <summary>
        /// Инкрементирует счетчик
        /// </summary>
        public void Tick()
        {
            Tick(1);
        }

        /// <summary>
        /// Пересчитывает скорости.
        /// </summary>
        protected virtual void Calc()
        {
            DateTime now = DateTime.UtcNow;
            // The real elapsed time is used because rollover waits for the next access. With a
            // 10-minute period and no access for 25 minutes, the rate is computed over 25 minutes.
            _realPeriod = now - _periodStart;

            this._lastPeriodCount = this._count;
            this._count = 0;
            _periodStart = now;
        }

        /// <summary>
        /// Инкрементирует счетчик
        /// </summary>
        public void Tick(int count)
        {
            // Checking before adding puts this event into the new period after a rollover, not the
            // finished one.
            Check();

            this._count += count;
            this._allCount += count;
        }
        private void Check()
        {
            if (DateTime.UtcNow - _periodStart > _period)
            {
                Calc();
            }
        }



        public override string ToString()
        {
            return string.Format("{0:f2}/мин всего:{1}",
                LastPeriodCount, AllCount
                );
        }

    }
}
