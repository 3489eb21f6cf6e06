/*
 * Averages raw pin values over consecutive fixed periods and queues one integral-average value for
 * each closed period, stamped at the period's end. AddValue first closes every period that ends
 * before the new value's time, then buffers the value. Each closed period's buffer goes to the
 * IntegralAverage handler, and the buffer's last value is carried over as the first value of the
 * next period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Archive.Aggregates;
using SelbeLia.Archive.Data.Aggregates;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;

namespace SelbeLia.Archive.Data.Filters
{
    public class IntegralLayerFilter : LayerFilterBase
    {
        private readonly TimeSpan _period;
        /// <summary>
        /// DateTime.MinValue, the field's default, means no period is open yet.
        /// </summary>
        private DateTime _startTime;
        private List<PinValue> _workingValues = new List<PinValue>();

        public IntegralLayerFilter(TimeSpan period)
        {
            _period = period;
        }

        public override void AddValue(PinValue value)
        {
            lock (this)
            {
                // A value older than the open period's start drops the buffer, so the period
                // restarts at that value.
                if (value.Time < _startTime)
                {
                    _workingValues.Clear();
                    _startTime = DateTime.MinValue;
                }

                ProcessValues(value.Time);
                _workingValues.Add(value);

                if (_startTime == DateTime.MinValue) _startTime = value.Time;

                // A last-session value at 10:00:30, in a period opened at 10:00 with a 1 min
                // period, closes that period at once. If the value opened the period itself, the
                // gap equals the period exactly and nothing closes.
                if ((value.Quality.MSQualityBits & MSQualityBits.LastSessionValue) != 0) // Это невозможно в АВС наборе, но может прийти с сервера
                    ProcessValues(value.Time + _period);
            }
        }

        private void ProcessValues(DateTime time)
        {
            // The gap must exceed one period strictly. With a start of 10:00, a 1 min period and a
            // value at 10:02:30, this closes 10:00-10:01 and 10:01-10:02, then stops with 30 s
            // left.
            while (_startTime != DateTime.MinValue && time - _startTime > _period)
            {
                DateTime start = _startTime;
                DateTime end = _startTime + _period;
                // start and end go by reference, so whatever end holds after the call is used both
                // as the output timestamp and as the next period's start.
                var result = new Algorithms().GetWorkUpHandler(AggregateType.IntegralAverage).Invoke(_workingValues, ref start, ref end, null, new ProcessingSettings()) as PinValue;
                // A null result, or one that is not a PinValue, writes nothing, but the period
                // still advances.
                if (result != null)
                    _valuesToWrite.Add(new PinValue(result.Value, end));

                // The last value is kept so that it also bounds the next period's average.
                _workingValues = new List<PinValue> {_workingValues.Last()};
                _startTime = end;
            }
        }

        /// <summary>
        /// There is nothing to force out here: an open period is written only once a later value
        /// moves past its end.
        /// </summary>
        public override void Flush()
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// Returns the live working buffer rather than a copy, including the carried-over value.
        /// </summary>
        public override List<PinValue> GetHoldingValues()
        {
            return _workingValues;
        }

        /// <summary>
        /// Resets to the no-period state, so the next value opens a fresh period at its own time.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            lock (this)
            {
                _workingValues.Clear();
                _startTime = DateTime.MinValue;
            }
        }
    }
}
