/*
 * Holds a time-sorted list of values for one span of a cache layer and keeps its bounds in step
 * with those values. Write inserts an incoming block at a single position, clipped by neighbour
 * times and by the layer's time precision. Read copies the values that fall in the requested
 * ranges plus optional boundary values, and FilterPoints replaces the values with a resampled set.
 * All value access locks the list, and reads and writes mark the region as used so it is not freed
 * as idle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelbeLia.Hlp;
using AlvaVio.Library;
using AlvaVio.Library.Types;

namespace SelbeLia.Archive.Data.Cache
{
    public class FullLayerRegion : LayerRegion
    {
        #region Data members

        DateTime _start;

        DateTime _end;

        /// <summary>
        /// Write keeps these in ascending time order.
        /// </summary>
        List<PinValue> _values = new List<PinValue>();

        #endregion

        #region Properties

        public override DateTime Start
        {
            get { return _start; }
        }

        public override DateTime End
        {
            get { return _end; }
        }

        #endregion

        public FullLayerRegion(CacheLayer layer, Interval interval) : base(layer)
        {
            _start = interval.Start;
            _end = interval.End;
            
        }

        /// <summary>
        /// The start becomes minTime, capped at the end, unless a stored value is earlier, in which
        /// case it becomes that first value's time; no values are removed here. For example, values
        /// at 9:00 and 10:00 with minTime 9:30 give a start of 9:00, and with no values the start
        /// is 9:30.
        /// </summary>
        public override void UpdateStartTime(DateTime minTime)
        {
            DateTime endTime = (minTime > _end ? _end : minTime);
            lock (_values)
            {
                if (_values.Count > 0 && _values[0].Time < endTime)
                {
                    _start = _values[0].Time;
                }
                else
                {
                    _start = endTime;
                }
            }
        }

        public override int Count
        {
            get 
            {
                lock (_values)
                {
                    return _values.Count; 
                }
            }
        }
        
        public override PinValue[] ValuesAsArray
        {
            get
            {
                lock (_values)
                {
                    PinValue[] result = new PinValue[_values.Count];
                    _values.CopyTo(result);
                    return result;
                }
            }
        }

        /// <summary>
        /// Inserts the block after the last stored value that is not later than the block's last
        /// time. prevTime and nextTime are tightened to the stored values around that spot. A value
        /// is kept only if it lies more than the time precision inside those limits and away from
        /// its stored neighbours.
        /// </summary>
        public override void Write(PinValue[] values, DateTime prevTime, DateTime nextTime)
        {
            if (values.Length == 0)
            {
                return;
            }
            Used();
            lock (_values)
            {
                // Example with one-second precision: stored 10:00 and 10:10, block 10:05 and
                // 10:20. The position is 2 and prevTime becomes 10:10, so 10:05 is dropped and
                // only 10:20 is inserted.
                int iStart = _values.Count;
                if (iStart > 0)
                {
                    DateTime valStart = values[values.Length - 1].Time;
                    while (iStart > 0 && _values[iStart - 1].Time > valStart)
                    {
                        iStart--;
                    }
                    if (iStart > 0)
                    {
                        if (prevTime == DateTime.MinValue || prevTime < _values[iStart - 1].Time)
                        {
                            prevTime = _values[iStart - 1].Time;
                        }
                    }
                    if (iStart < _values.Count)
                    {
                        if (nextTime == DateTime.MinValue || nextTime > _values[iStart].Time)
                        {
                            nextTime = _values[iStart].Time;
                        }
                    }
                }
                if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
                {
                    Layer.Cache.Cache.Server.Logger.Trace("WriteRegion", "{0} : (layer {1}) : prev {2} - next {3} \n exists {4} \n new {5}", Layer.Cache, Layer.LayerIndex, prevTime, nextTime, CollectionUtils.GetArrayString(_values, CacheLayer.MaxValuesInRegion, "\n"), CollectionUtils.GetArrayString(values, CacheLayer.MaxValuesInRegion, "\n"));
                }    
                // When the block goes at the front or the end, values cut off by a neighbour
                // stretch the start back to prevTime or the end out to nextTime, so the region
                // borders that neighbour.
                bool needChangeStart = iStart == 0;
                bool needChangeEnd = iStart == _values.Count;
                
                foreach(PinValue value in values)
                {
                    if(prevTime != DateTime.MinValue && value.Time < prevTime + _timePrecision)
                    {
                        if (needChangeStart)
                        {
                            _start = prevTime;
                            needChangeStart = false;
                        }
                        if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
                        {
                            Layer.Cache.Cache.Server.Logger.Trace("!!!to begin WriteRegion", "{0} : (layer {1}) : prev {2} - next {3} : {4}", Layer.Cache, Layer.LayerIndex, prevTime, nextTime, value);
                        }
                        continue;
                    }
                    if(nextTime != DateTime.MinValue && value.Time > nextTime - _timePrecision)
                    {
                        if (needChangeEnd)
                        {
                            _end = nextTime;
                        }
                        if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
                        {
                            Layer.Cache.Cache.Server.Logger.Trace("!!!to end WriteRegion", "{0} : (layer {1}) : prev {2} - next {3} : {4}", Layer.Cache, Layer.LayerIndex, prevTime, nextTime, value);
                        }
                        break;
                    }
                    // After an insert, iStart - 1 is the value just added, so this check also
                    // drops block values that are within the precision of each other.
                    if (iStart > 0 && _values[iStart - 1].Time + _timePrecision >= value.Time)
                    {
                        if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
                        {
                            Layer.Cache.Cache.Server.Logger.Trace("!!!gr val WriteRegion", "{0} : (layer {1}) : prev {2} - next {3} : {4} - {5}", Layer.Cache, Layer.LayerIndex, prevTime, nextTime, value, _values[iStart - 1]);
                        }
                        continue;
                    }
                    if(iStart < _values.Count && _values[iStart].Time - _timePrecision <= value.Time)
                    {
                        if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
                        {
                            Layer.Cache.Cache.Server.Logger.Trace("!!!less val WriteRegion", "{0} : (layer {1}) : prev {2} - next {3} : {4} - {5}", Layer.Cache, Layer.LayerIndex, prevTime, nextTime, value, _values[iStart]);
                        }
                        continue;
                    }
                    // iStart advances so the rest of the block follows in order; the bounds only
                    // ever widen.
                    _values.Insert(iStart++, value);
                    if (_start == DateTime.MinValue || value.Time < _start)
                    {
                        _start = value.Time;
                    }
                    if (_end == DateTime.MinValue || value.Time > _end)
                    {
                        _end = value.Time;
                    }    
                }
            }
        }

        /// <summary>
        /// Adds the stored values inside the ranges without replacing existing keys. With
        /// leftBound, the last value before the range start is added once a later value is seen or
        /// the scan ends. With rightBound, the first value after the range end is added and the
        /// scan stops. Each flag is cleared once its value is found, and afterwards this region's
        /// whole span is removed from intervals.
        /// </summary>
        public override void Read(SortedList<DateTime, PinValue> values, IntervalsList intervals, ref bool leftBound, ref bool rightBound)
        {
            Used();
            StringBuilder builder = null;
            if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
            {
                builder = new StringBuilder();
            }
            lock (_values)
            {
                PinValue pending = null;
                foreach (PinValue value in _values)
                {
                    DateTime time = value.Time;
                    if (leftBound && time < intervals.Start)
                    {
                        pending = value;
                        continue;
                    }
                    if (pending != null)
                    {
                        DateTime pendingTime = pending.Time;
                        if (values != null && !values.ContainsKey(pendingTime))
                        {
                            values.Add(pendingTime, pending);
                            if (builder != null)
                            {
                                builder.AppendFormat("\nPending {0}", pending);
                            }    
                        }
                        pending = null;
                        leftBound = false;
                    }
                    if (time > intervals.End)
                    {
                        if (rightBound)
                        {
                            if (values != null && !values.ContainsKey(time))
                            {
                                if (builder != null)
                                {
                                    builder.AppendFormat("\nPending right {0}", value);
                                }    
                                values.Add(time, value);
                            }
                            rightBound = false;
                        }
                        break;
                    }
                    if (values != null && intervals.Includes(time) && !values.ContainsKey(time))
                    {
                        values.Add(time, value);
                        if (builder != null)
                        {
                            builder.AppendFormat("\n {0}", value);
                        }    
                    }
                }
                if (pending != null)
                {
                    DateTime pendingTime = pending.Time;
                    if (values != null && !values.ContainsKey(pendingTime))
                    {
                        values.Add(pendingTime, pending);
                        if (builder != null)
                        {
                            builder.AppendFormat("\nnPending2 {0}", pending);
                        }    
                    }
                    leftBound = false;
                }
            }
            if (Layer.Cache.Cache.Server.Logger.CachedEnabled)
            {
                Layer.Cache.Cache.Server.Logger.Trace("FullLayerRegion.Read", "Read from {0} : {1} \n vals = {2}", Layer.Cache.ArchiveItemHandle, this, builder.ToString());
            }    
            intervals.Exclude(Interval);
        }

        /// <summary>
        /// Prefixes the layer index, with L marking a tail region used for runtime appends.
        /// </summary>
        public override string ToString()
        {
            return String.Format("[{3} From {0} to {1} : {2}]", Start, End, CollectionUtils.GetArrayString(_values), Layer.LayerIndex + (LastRegion ? "L" : ""));
        }


        /// <summary>
        /// Returns 0 and leaves the values untouched when there are fewer than 12 values or the
        /// time span is zero. Otherwise it resamples with a period of span / (count / level / 4),
        /// using at least one period, and returns the new count. For example, 1000 values over 1000
        /// s at level 5 give 50 and a 20 s period.
        /// </summary>
        public override int FilterPoints(int level)
        {
            lock (_values)
            {
                if(_values.Count == 0)
                {
                    return 0;
                }
                Interval interval = new Interval(_values[0].Time, _values[_values.Count - 1].Time);
                if(interval.Length.Ticks == 0)
                {
                    return 0;
                }
                int currentCount = _values.Count;
                if(currentCount < 12)
                {
                    return 0;
                }
                int NewCount = currentCount / level / 4;
                if (NewCount == 0) NewCount = 1;
                SelbeLia.Archive.Data.Filters.PeriodLayerFilter filter = new Filters.PeriodLayerFilter(TimeSpan.FromTicks(interval.Length.Ticks / NewCount));
                foreach (PinValue value in _values)
                {
                    filter.AddValue(value);
                }
                _values.Clear();
                // Flush releases the filter's last pending values so they are included in the
                // result.
                filter.Flush();
                _values.AddRange(filter.GetValuesToWrite(true));
                _values.TrimExcess();
                return _values.Count;
            }
        }
    }
}
