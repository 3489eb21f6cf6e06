/*
 * Accumulates timing figures over a series of periods. Every period counts toward CommandsNum,
 * while minimum, maximum, average and last work duration come only from successful ones. The
 * properties round the stored milliseconds to integers and carry display names and descriptions
 * for display.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;

namespace Controllers.RT.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class PeriodStatistics
    {
        /// <summary>
        /// Lets the first success set both minimum and maximum; without it the minimum would stay
        /// at its initial 0.
        /// </summary>
        private bool _firstSucceedCommand = true;

        protected int _commandsNum;
        private int _succeedNum;
        private double _maxTimeOfRequest;
        private double _minTimeOfRequest;
        private double _aveTimeOfRequest;
        private double _workDuration;
        private int _numberOfItems;

        public PeriodStatistics()
        {
        }

        public void PeriodCompleted(IterationStatistics iterationStatistics)
        {
            _commandsNum++;
            if (iterationStatistics.Succeed)
            {
                if (iterationStatistics.Duration > _maxTimeOfRequest || _firstSucceedCommand)
                {
                    _maxTimeOfRequest = iterationStatistics.Duration;
                }
                if (iterationStatistics.Duration < _minTimeOfRequest || _firstSucceedCommand)
                {
                    _minTimeOfRequest = iterationStatistics.Duration;
                }
                // Running mean over successful periods only. Example: a mean of 100 after 1 period,
                // a failed period, then 130 gives (100*1+130)/2 = 115.
                _succeedNum++;
                _aveTimeOfRequest = (_aveTimeOfRequest * (_succeedNum - 1) + iterationStatistics.Duration) / _succeedNum;
                // Holds the last successful period's work duration, not a running total.
                _workDuration = iterationStatistics.WorkDuration;
                _firstSucceedCommand = false;
            }
        }

        /// <summary>
        /// Set from outside; it is not derived from the periods.
        /// </summary>
        public void SetNumberOfItems(int numberOfItems)
        {
            _numberOfItems = numberOfItems;
        }

        public override string ToString()
        {
            return null;
        }


        [DisplayName("Количество выполнений")]
        public int CommandsNum
        {
            get { return _commandsNum; }
        }

        [DisplayName("Минимальный период"), Description("В миллисекундах")]
        public int MinTimeOfRequest
        {
            get
            {
                // Math.Round uses banker's rounding by default, so 2.5 gives 2 and 3.5 gives 4.
                return (int) Math.Round(_minTimeOfRequest);
            }
        }

        [DisplayName("Средний период"), Description("В миллисекундах")]
        public int AveTimeOfRequest
        {
            get
            {
                return (int) Math.Round(_aveTimeOfRequest);
            }
        }

        [DisplayName("Максимальный период"), Description("В миллисекундах")]
        public int MaxTimeOfRequest
        {
            get
            {
                return (int) Math.Round(_maxTimeOfRequest);
            }
        }

        [DisplayName("Время последнего цикла"), Description("В миллисекундах")]
        public int WorkDuration
        {
            get
            {
                return (int) Math.Round(_workDuration);
            }
        }

        [DisplayName("Количество опрашиваемых элементов")]
        public virtual int NumberOfItems
        {
            get
            {
                return _numberOfItems;
            }
        }
    }
}
