/*
 * Thins a value stream over windows of _timeSpan and queues the surviving values when a window
 * closes. Within a window it keeps the first value, values at the running low and high, and the
 * most recent value. Each value is converted to double once and stored in a parallel list, so both
 * lists change together through AddWorking and RemoveWorking. A value outside the window, or one
 * flagged as a last-session value, flushes the window.
 */
using System;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using AlvaVio.Library;
using System.Collections.Generic;

namespace SelbeLia.Archive.Data.Filters
{
    /// <summary>
    /// Фильтр для записи значений min и max за период
    /// </summary>
    public class PeriodLayerFilter : LayerFilterBase
    {
        /// <summary>
        /// Window length, measured from the window's first value.
        /// </summary>
        private readonly TimeSpan _timeSpan;

        /// <summary>
        /// Running extremes of the open window, null while it is empty. They are not recalculated
        /// when values are removed.
        /// </summary>
        private double? minValue = null;
        private double? maxValue = null;
        private List<PinValue> _workingValues = new List<PinValue>();
        private List<double> _workingDoubleValues = new List<double>();

        public PeriodLayerFilter(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public override void AddValue(PinValue value)
        {
            lock (this)
            {
                double dValue = ConversionUtils.Convert<double>(value.Value);

                if (_workingValues.Count == 0)
                {
                    AddWorking(value, dValue);

                    return;
                }

                // A value exactly _timeSpan after the first value still belongs to the window; an
                // earlier or later value flushes the kept values and opens a new window.
                if (value.Time < First().Time || value.Time - First().Time > _timeSpan)
                {
                    Flush();
                    AddWorking(value, dValue);
                    return;
                }

                // Index 0, the window's first value, is never removed. Example: kept [5,7,3,4],
                // then 2 arrives. The loop drops 3, the old minimum, because 2 is at or below it;
                // after adding 2, the trim step drops 4, leaving [5,7,2].
                int i = 1;
                while (i < _workingValues.Count)
                {
                    if (dValue <= minValue && _workingDoubleValues[i] == minValue)
                    {
                        // Together with the i++ below, i-- re-examines the same index, which now
                        // holds the following value.
                        RemoveWorking(i--);
                    }
                    else if (dValue >= maxValue && _workingDoubleValues[i] == maxValue)
                    {
                        RemoveWorking(i--);
                    }
                    i++;
                }

                AddWorking(value, dValue);

                // The previous latest value, now second to last, is dropped if it lies strictly
                // between the extremes.
                if (_workingValues.Count > 2 )
                {
                    double val = _workingDoubleValues[_workingDoubleValues.Count - 2];
                    if (val > minValue && val < maxValue)
                        RemoveWorking(_workingDoubleValues.Count - 2);
                }
            }
        }



        private void AddWorking(PinValue value, double dValue)
        {
            _workingValues.Add(value);
            _workingDoubleValues.Add(dValue);
            if (!minValue.HasValue || dValue < minValue)
                minValue = dValue;
            if (!maxValue.HasValue || dValue > maxValue)
                maxValue = dValue;

            // Flushing here empties the window, so the trim step in AddValue then finds fewer than
            // three values and does nothing. Flush takes the same lock again, which a C# lock
            // allows on the owning thread.
            if ((value.Quality.MSQualityBits & MSQualityBits.LastSessionValue) != 0) // Это невозможно в АВС наборе, но может прийти с сервера
                Flush();
        }

        private void RemoveWorking(int i)
        {
            _workingDoubleValues.RemoveAt(i);
            _workingValues.RemoveAt(i);
        }

        /// <summary>
        /// Queues every kept value in time order of arrival and resets the window to empty.
        /// </summary>
        public override void Flush()
        {
            lock (this)
            {
                _valuesToWrite.AddRange(_workingValues);
                _workingValues.Clear();
                _workingDoubleValues.Clear();
                minValue = null;
                maxValue = null;
            }
        }

        /// <summary>
        /// Returns the live window list rather than a copy.
        /// </summary>
        public override List<PinValue> GetHoldingValues()
        {
            return _workingValues;
        }

        public override void Clear()
        {
            base.Clear();
            lock (this)
            {
                _workingValues.Clear();
                _workingDoubleValues.Clear();
                minValue = null;
                maxValue = null;
            }
        }

        private PinValue First()
        {
            return _workingValues[0];
        }
    }
}
