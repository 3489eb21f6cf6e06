/*
 * Keeps one layer of a pin's in-memory time-series cache as a time-ordered linked list of regions,
 * filled in two ways. Write merges a block loaded by a data provider into the list and replaces
 * the regions it fully covers. WriteToEnd passes runtime values through the layer's filter and
 * appends what the filter releases to a tail region. Read walks the regions and then the filter's
 * held values to build a sorted result, optionally with the nearest values just outside the
 * requested interval. The provider takes regions oldest first through GetRegionToWrite, and Update
 * periodically ages, thins or frees regions according to the layer index; locking the list itself
 * serializes every access to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Data.Persistence;
using AlvaVio.Library;
using SelbeLia.Archive.Data.Filters;
using SelbeLia.Archive.Data.Providers;

namespace SelbeLia.Archive.Data.Cache
{
    public class CacheLayer
    {
        #region Data members

        /// <summary>
        /// Owning pin cache; it supplies the parameter settings, the logger, the provider to notify
        /// and the time precision the regions use.
        /// </summary>
        private readonly PinCache _cache;

        private readonly int _layer;

        /// <summary>
        /// Cap on values per region. Write reuses an intersecting region only while the combined
        /// count stays below it, and WriteToEndRegion opens a new tail region once it would be
        /// exceeded; it also limits how many values trace output prints.
        /// </summary>
        public const int MaxValuesInRegion = 1000;

        /// <summary>
        /// Total point count in layer 0 above which Update thins the regions.
        /// </summary>
        public const int MaxValuesInCache = 10000;

        /// <summary>
        /// Regions in time order; the list object is also the lock for every read or change of the
        /// list.
        /// </summary>
        private LinkedList<LayerRegion> _regions = new LinkedList<LayerRegion>();

        /// <summary>
        /// Runtime values pass through this filter before they reach a region; values it still
        /// holds back are merged into reads.
        /// </summary>
        private LayerFilterBase _filter;

        /// <summary>
        /// Last raw value handed to WriteToEnd, taken before filtering; later calls drop values
        /// that are not newer than it.
        /// </summary>
        private PinValue _lastAddedValue;

        /// <summary>
        /// How far back layer -1 keeps regions during Update.
        /// </summary>
        readonly TimeSpan RTPreReadPeriod = TimeSpan.FromHours(1);

        /// <summary>
        /// Maximum age of the first region's start, enforced in CheckRegions. It stays zero,
        /// meaning no limit, for layers below 1 or when the parameter has no settings for the
        /// layer.
        /// </summary>
        readonly TimeSpan _layerDuration;

        #endregion

        #region Constructors

        /// <summary>
        /// Chooses the filter by layer index. Layers -1 and 0 take runtime input filtered according
        /// to the parameter's write mode, and layer 1 stores values unchanged. Any other index uses
        /// the cache-wide layer settings to resample or integrate over the configured period, or
        /// computes nothing when calculation is disabled.
        /// </summary>
        public CacheLayer(PinCache cache, int layer)
        {
            _cache = cache;
            _layer = layer;
            if (layer == -1 || layer == 0)
            {
                // The deadband stays null unless writing by change; in that case layer -1 gets a
                // zero deadband and layer 0 gets the configured one.
                double? deadband = null;
                if (cache.ArchiveParamType.WriteByChange)
                {
                    deadband = (layer == -1) ? 0 : cache.ArchiveParamType.Deadband;
                }
                // WriteAllValues takes precedence over WritePrePeriodValue; the two
                // InputLayerFilter cases differ only in whether the pin update period is passed.
                if (cache.ArchiveParamType.WriteAllValues)
                {
                    _filter = new DirectLayerFilter();
                }
                else if (cache.ArchiveParamType.WritePrePeriodValue)
                {
                    _filter = new InputLayerFilter(deadband, cache.PinUpdatePeriod);
                }
                else 
                {
                    _filter = new InputLayerFilter(deadband);
                }
                // Forced periodic writes are set only on an InputLayerFilter, so with
                // WriteAllValues the WriteByTime setting has no effect here.
                if (_filter is InputLayerFilter && cache.ArchiveParamType.WriteByTime)
                {
                    ((InputLayerFilter)_filter).PeriodForceWrite = cache.ArchiveParamType.PeriodForceWrite;
                }
            }
            else if (layer == 1)
            {
                _filter = new DirectLayerFilter();
            }
            else
            {
                DataLayerSettings settings = _cache.Cache.GetLayerSettings(layer);
                if (settings.DisableCalc)
                {
                    _filter = new NullLayerFilter();
                }
                else 
                {
                    switch (cache.ArchiveParamType.FilterType)
                    {
                        case DataLayerFilterType.Resampling:
                            _filter = new PeriodLayerFilter(settings.Period);
                            break;

                        case DataLayerFilterType.Integral:
                            _filter = new IntegralLayerFilter(settings.Period);
                            break;

                        // Any filter type other than resampling or integral makes construction of
                        // the layer fail.
                        default:
                            throw new ArgumentException("Не поддерживаемый способ обработки : "+cache.ArchiveParamType.FilterType);
                    }
                }               
            }
            if (layer >= 1)
            {
                ParamTypeLayerSettings layerSettings = cache.ArchiveParamType.GetLayerSettings(layer);
                if (layerSettings != null)
                {
                    _layerDuration = layerSettings.MaxDuration;
                }
            }
        }

        #endregion

        #region Properties

        public PinCache Cache
        {
            get { return _cache; }
        }

        #endregion        

        #region Write from provider

        /// <summary>
        /// Merges a block read by a provider for interval into the region list. The interval is
        /// widened to the first and last value times, so values are expected in ascending order.
        /// Regions lying inside the widened interval are dropped. The block goes into the last
        /// region starting at or before the interval start if that region intersects it and has
        /// room; otherwise a new region is inserted after it. Neighbour bounds are passed down so
        /// the block cannot overlap adjacent regions.
        /// </summary>
        public void Write(Interval interval, PinValue[] values)
        {
            if (_cache.Cache.Server.Logger.CachedEnabled)
            {
                _cache.Cache.Server.Logger.Trace("Write", "{0} : (layer {1}) : {2}\n {3}",_cache, _layer, interval, CollectionUtils.GetArrayString(values, MaxValuesInRegion, "\n"));
            }
            lock (_regions)
            {
                LinkedListNode<LayerRegion> regionToWrite = null;
                if (values.Length != 0)
                {
                    interval.Include(values[0].Time);
                }
                if (values.Length > 1)
                {
                    interval.Include(values[values.Length - 1].Time);
                }
                // Walk back to the last region that starts no later than the interval end.
                LinkedListNode<LayerRegion> nodeToInsertAfter = _regions.Last;
                while (nodeToInsertAfter != null && nodeToInsertAfter.Value.Start > interval.End)
                {
                    nodeToInsertAfter = nodeToInsertAfter.Previous;
                }
                // Example: regions 10:00-10:30, 10:40-11:00 and 11:10-11:20 with interval
                // 10:35-11:05. The first walk stops at 10:40-11:00, this branch walks on to
                // 10:00-10:30, and 10:40-11:00 is removed because it ends by 11:05, while
                // 11:10-11:20 stays. 10:00-10:30 does not intersect, so a new region is inserted
                // after it with neighbour limits 10:30 and 11:10.
                if (nodeToInsertAfter != null && interval.Start < nodeToInsertAfter.Value.Start)
                {
                    while (nodeToInsertAfter != null && interval.Start < nodeToInsertAfter.Value.Start)
                    {
                        nodeToInsertAfter = nodeToInsertAfter.Previous;
                    }
                    // No region starts at or before the interval start, so drop the leading
                    // regions that the interval covers, stopping at the first one that ends later.
                    if (nodeToInsertAfter == null)
                    {
                        while (_regions.Count > 0 && interval.End >= _regions.First.Value.End)
                        {
                            if (Cache.Cache.Server.Logger.CachedEnabled)
                            {
                                Cache.Cache.Server.Logger.Trace("Write _regions.RemoveFirst", "{0} : (layer {1}) : interval {2} : {3}", Cache, LayerIndex, interval, _regions.First.Value);
                            }
                            _regions.RemoveFirst();
                        }
                    }
                    else
                    {
                        while (nodeToInsertAfter.Next != null && interval.End >= nodeToInsertAfter.Next.Value.End)
                        {
                            if (Cache.Cache.Server.Logger.CachedEnabled)
                            {
                                Cache.Cache.Server.Logger.Trace("Write _regions.Remove(nodeToInsertAfter.Next)", "{0} : (layer {1}) : interval {2} : {3}", Cache, LayerIndex, interval, nodeToInsertAfter.Next.Value);
                            }
                            _regions.Remove(nodeToInsertAfter.Next);
                        }
                    }
                }
                if (nodeToInsertAfter != null)
                {
                    // Reuse requires both an intersection and a combined count strictly below
                    // MaxValuesInRegion.
                    if (nodeToInsertAfter.Value.Interval.Intersect(interval) && nodeToInsertAfter.Value.Count + values.Length < MaxValuesInRegion)
                    {
                        regionToWrite = nodeToInsertAfter;
                    }
                }
                if (regionToWrite == null)
                {
                    regionToWrite = new LinkedListNode<LayerRegion>(new FullLayerRegion(this, interval));
                    if (nodeToInsertAfter == null)
                    {
                        _regions.AddFirst(regionToWrite);
                    }
                    else
                    {
                        _regions.AddAfter(nodeToInsertAfter, regionToWrite);
                    }
                }
                // MinValue means there is no neighbour on that side, and the region then applies
                // no limit there.
                DateTime prevTime = DateTime.MinValue;
                DateTime nextTime = DateTime.MinValue;
                if (regionToWrite.Previous != null)
                {
                    prevTime = regionToWrite.Previous.Value.End;
                }
                if (regionToWrite.Next != null)
                {
                    nextTime = regionToWrite.Next.Value.Start;
                }
                regionToWrite.Value.Write(values, prevTime, nextTime);
            }            
        }

        #endregion

        #region Write from runtime

        public void WriteToEnd(PinValue value)
        {
            WriteToEnd(new PinValue[] { value });
        }

        public int WriteToEnd(PinValue[] values)
        {
            return WriteToEnd(values, null);
        }

        /// <summary>
        /// Appends runtime values at the end of the layer and returns how many values the filter
        /// released, which can differ from the input count. Released values are also added to
        /// writtenValues when it is given.
        /// </summary>
        public int WriteToEnd(PinValue[] values, List<PinValue> writtenValues)
        {
            if (values.Length == 0)
            {
                return 0;
            }
            PinValue[] valuesToWrite;
            lock (_regions)
            {
                int iStart = 0;
                // Only the first value is compared with the last accepted one, so input must be in
                // ascending time order. For example, with the last value at 12:00, input 11:59,
                // 12:00, 12:01 starts at index 2, and input ending at 12:00 is dropped entirely.
                if (LastAddedValue != null && values[0].Time <= LastAddedValue.Time)
                {
                    iStart = Array.FindIndex(values, (v) => { return v.Time > LastAddedValue.Time; });
                    if (iStart < 0)
                    {
                        if (_cache.Cache.Server.Logger.CachedEnabled)
                        {
                            _cache.Cache.Server.Logger.Trace("!!!Disabled WriteToEnd","{0} : (layer {1}) : last - {2}\n {3}", _cache, _layer, LastAddedValue, CollectionUtils.GetArrayString(values, MaxValuesInRegion, "\n"));
                        }
                        return 0;
                    }
                }
                if (_cache.Cache.Server.Logger.CachedEnabled)
                {
                    _cache.Cache.Server.Logger.Trace("WriteToEnd", "{0} : (layer {1}) : last - {2}\n {3}", _cache, _layer, LastAddedValue, CollectionUtils.GetArrayString(values, MaxValuesInRegion, "\n"));
                }
                // The filter sees the input from iStart on and may hold some values back,
                // releasing them on later calls or on Flush.
                _filter.Write(values, iStart);
                valuesToWrite = _filter.GetValuesToWrite(true);
                if (valuesToWrite.Length > 0)
                {
                    WriteToEndRegion(valuesToWrite);
                    if (writtenValues != null)
                    {
                        writtenValues.AddRange(valuesToWrite);
                    }
                }
                // The last raw input is recorded even when the filter released nothing, so the
                // next call's duplicate check uses it.
                _lastAddedValue = values[values.Length - 1];
                // Seeds the cache's first time from runtime data only while no first cached time
                // is known.
                if (Cache.Inited && !Cache.RefreshLastTime)
                {
                    if(Cache.FirstTimeCached == DateTime.MinValue)
                    {
                        Cache.FirstTime = _lastAddedValue.Time;
                    }    
                }
            }
            // The provider is notified after the lock is released, and only when something reached
            // a region.
            if (valuesToWrite.Length > 0 && Cache.Provider != null)
            {
                Cache.Provider.OnWrite(Cache, _layer);
            }            
            return valuesToWrite.Length;
        }

        /// <summary>
        /// Callers hold the lock on _regions. It opens a new tail region when the list is empty,
        /// when the last region came from a provider Write rather than runtime appends, or when
        /// adding would exceed MaxValuesInRegion. Both neighbour times are MinValue, so only the
        /// region's own values limit what it accepts.
        /// </summary>
        void WriteToEndRegion(PinValue[] valuesToWrite)
        {
            if (valuesToWrite.Length == 0)
            {
                return;
            }
            if (_regions.Count == 0 || !_regions.Last.Value.LastRegion || _regions.Last.Value.Count + valuesToWrite.Length > MaxValuesInRegion)
            {
                if (this.Cache.Cache.Server.Logger.CachedEnabled)
                {
                    this.Cache.Cache.Server.Logger.Trace("WriteToEndRegion", "Create empty region for {0} (layer = {1}) : {2}", Cache.ArchiveItemHandle, LayerIndex, _regions.Count==0 ? "empty" : _regions.Last.Value.ToString());
                }    
                _regions.AddLast(new FullLayerRegion(this, Interval.EmptyInterval) { LastRegion = true });
            }
            _regions.Last.Value.Write(valuesToWrite, DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>
        /// Runs from Update. It pulls the first region's start forward to now minus LayerDuration
        /// when the start is older, skipping layers with no duration and regions whose start is
        /// unset. Overlapping neighbours are only traced, not changed.
        /// </summary>
        void CheckRegions()
        {
            lock (_regions)
            {
                LinkedListNode<LayerRegion> current;
                current = _regions.First;
                if (current != null && LayerDuration != TimeSpan.Zero && current.Value.Start != DateTime.MinValue)
                {
                    DateTime minDate = DateTime.UtcNow - LayerDuration;
                    if (current.Value.Start < minDate)
                    {
                        current.Value.UpdateStartTime(minDate);
                    }
                }
                while (current != null && current.Next != null)
                {
                    if (current.Value.End > current.Next.Value.Start)
                    {
                        AlvaVio.Library.TimedTrace.WriteTimed("CheckRegions : " + current.Value + " -> " + current.Next.Value);
                    }
                    current = current.Next;
                }
            }
        }
        #endregion

        #region Read    
    
        /// <summary>
        /// Values are keyed by time in a SortedList, so they come back in ascending order with at
        /// most one value per timestamp. The request's Bounds flag asks for the nearest values on
        /// both sides of the interval.
        /// </summary>
        public PinValue[] Read(DataRequest request)
        {
            SortedList<DateTime, PinValue> values = new SortedList<DateTime, PinValue>();

            bool leftBound = request.Bounds;
            bool rightBound = request.Bounds;

            IntervalsList intervals = new IntervalsList(request.Interval);

            Read(values, intervals, request.MaxValues, ref leftBound, ref rightBound, false);

            PinValue[] result = new PinValue[values.Count];
            values.Values.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Adds what this layer holds for the still-uncovered parts of intervals and removes what
        /// it covered from intervals. leftBound and rightBound ask for the last value before the
        /// range and the first value after it; each flag is cleared once its value is supplied, so
        /// callers can tell whether this layer provided it. A maxValues of zero or less means no
        /// limit.
        /// </summary>
        public void Read(SortedList<DateTime, PinValue> values, IntervalsList intervals, int maxValues, ref bool leftBound, ref bool rightBound, bool includeNonFiltered)
        {
            // Kept so that afterwards the code can tell whether this call itself supplied the left
            // bound.
            bool wasLeftBound = leftBound;
            DateTime originalStart = intervals.Start;
            LayerRegion prevRegion = null;
            lock (_regions)
            {
                foreach (LayerRegion region in _regions)
                {
                    if (intervals.IsEmpty)
                    {
                        break;
                    }
                    // Regions that end before the range can only supply the left bound, and the
                    // latest such region is remembered.
                    if (region.End < intervals.Start)
                    {
                        if (leftBound)
                        {
                            prevRegion = region;
                        }
                    }
                    else
                    {
                        // Before reading the first region that reaches the range, the code probes
                        // that region into a scratch list. If the region has no value at or before
                        // the range start, the remembered earlier region supplies the left bound
                        // instead; all of its values lie before the start, so reading it adds only
                        // its last value.
                        if (prevRegion != null)
                        {
                            SortedList<DateTime, PinValue> tempValues = new SortedList<DateTime, PinValue>();
                            bool pendingLeftBound = leftBound;
                            bool pendingRightBound = false;
                            region.Read(tempValues, new IntervalsList(new Interval(intervals.Start, intervals.End)), ref pendingLeftBound, ref pendingRightBound);
                            if (tempValues.Count == 0 || tempValues.Keys[0] > intervals.Start)
                            {
                                prevRegion.Read(values, intervals, ref leftBound, ref rightBound);
                            }
                            prevRegion = null;
                            if (intervals.IsEmpty)
                            {
                                break;
                            }
                        }
                        // A region that starts after the range is read only to take the right
                        // bound from it.
                        if (region.Start > intervals.End && !rightBound)
                        {
                            break;
                        }
                        region.Read(values, intervals, ref leftBound, ref rightBound);

                        // Once maxValues is reached, the values beyond it are removed from the end
                        // and the region scan stops.
                        if (maxValues > 0 && values != null && values.Count >= maxValues)
                        {
                            while (values.Count > maxValues)
                            {
                                values.RemoveAt(values.Count - 1);
                            }
                            break;
                        }
                    }
                }
                // Every region ended before the range, so the last of them supplies the left
                // bound.
                if (prevRegion != null)
                {
                    prevRegion.Read(values, intervals, ref leftBound, ref rightBound);
                }

                // Values still held by the filter are in no region yet, so they are merged next.
                List<PinValue> holding = _filter.GetHoldingValues();

                // If the regions supplied the left bound, a held value that is before the original
                // start but later than that bound replaces it. Example: range from 10:00, bound
                // 09:50 from the regions, next value 10:05, held value 09:55; the 09:50 entry is
                // replaced by 09:55.
                if (wasLeftBound && !leftBound)
                {
                    if (values != null && values.Count > 0 && holding.Count > 0)
                    {
                        PinValue pend = holding.LastOrDefault((PinValue value) => { return value.Time < originalStart; });
                        if (pend != null && pend.Time > values.Keys[0])
                        {
                            if (values.Count == 1 || values.Keys[1] > pend.Time)
                            {
                                if (Cache.Cache.Server.Logger.CachedEnabled)
                                {
                                    Cache.Cache.Server.Logger.Trace("Replace left bound in Read", "{0} : (layer {1}) : last - {2} From holding - {3}", _cache, _layer, values.Values[0], pend);
                                }    
                                values.RemoveAt(0);
                                values.Add(pend.Time, pend);
                            }
                        }
                    }
                }

                if (holding.Count > 0 && !intervals.IsEmpty)
                {
                    // Held values are merged only when the first or last of them falls in the
                    // remaining ranges, or when a right bound is still wanted and the last one
                    // lies after the start. The loop follows the same bound rules as
                    // FullLayerRegion.Read.
                    if (intervals.Includes(holding[0].Time) || intervals.Includes(holding[holding.Count - 1].Time) || (rightBound && holding[holding.Count - 1].Time > intervals.Start))
                    {
                        PinValue pending = null;
                        foreach (PinValue holdingValue in holding)
                        {
                            if (leftBound && holdingValue.Time < intervals.Start)
                            {
                                pending = holdingValue;
                                continue;
                            }
                            if (pending != null)
                            {
                                if (values != null && !values.ContainsKey(pending.Time))
                                {
                                    values.Add(pending.Time, pending);
                                }
                                pending = null;
                                leftBound = false;
                            }
                            if (holdingValue.Time > intervals.End)
                            {
                                if (rightBound)
                                {
                                    if (values != null && !values.ContainsKey(holdingValue.Time))
                                    {
                                        values.Add(holdingValue.Time, holdingValue);
                                    }
                                    rightBound = false;
                                }
                                break;
                            }
                            if (values != null && intervals.Includes(holdingValue.Time) && !values.ContainsKey(holdingValue.Time))
                            {
                                values.Add(holdingValue.Time, holdingValue);
                            }
                        }
                        if (pending != null)
                        {
                            if (values != null && !values.ContainsKey(pending.Time))
                            {
                                values.Add(pending.Time, pending);
                            }
                            leftBound = false;
                        }
                        // The span covered by held values runs from the end of the last region, or
                        // from the first held value when there are no regions, to the last held
                        // value, and it is removed from the remaining ranges.
                        DateTime startTime = _regions.Count > 0 ? _regions.Last.Value.End : holding[0].Time;

                        intervals.Exclude(new Interval(startTime, holding[holding.Count - 1].Time));
                    }
                }
            }
        }

        #endregion

        #region Provider

        /// <summary>
        /// Hands the oldest region to the provider and removes it from the list, so this layer no
        /// longer reads its values. Returns null and false on an empty list. Once the tail region
        /// is taken the list is empty, so the next runtime append starts a new tail.
        /// </summary>
        public LayerRegion GetRegionToWrite(out bool hasMoreData)
        {
            lock (_regions)
            {
                if (_regions.Count == 0)
                {
                    hasMoreData = false;
                    return null;
                }
                LayerRegion result = _regions.First.Value;
                _regions.RemoveFirst();
                hasMoreData = _regions.Count > 0;
                return result;
            }
        }

        public bool HasRegionToWrite
        {
            get
            {
                lock (_regions)
                {
                    return _regions.Count > 0;
                }
            }
        }

        #endregion

        #region Property

        public int LayerIndex
        {
            get { return _layer; }
        }

        public LayerFilterBase Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        public int RegionsCount
        {
            get
            {
                lock (_regions)
                {
                    return _regions.Count;
                }                
            }
        }

        /// <summary>
        /// Sums the value counts of all regions under the list lock; each FullLayerRegion also
        /// locks its own values while reporting Count.
        /// </summary>
        public int PointsCount
        {
            get
            {
                int count = 0;
                lock (_regions)
                {
                    foreach (LayerRegion region in _regions)
                    {
                        count += region.Count;
                    }
                }
                return count;
            }
        }
        
        public PinValue LastAddedValue
        {
            get { return _lastAddedValue; }
        }

        /// <summary>
        /// Spans from the first region's start to the last region's end, including any gaps between
        /// regions.
        /// </summary>
        public Interval RegionsInterval
        {
            get
            {
                lock (_regions)
                {
                    if (_regions.Count == 0)
                    {
                        return Interval.EmptyInterval;
                    }
                    return new Interval(_regions.First.Value.Start, _regions.Last.Value.End);
                }
            }
        }

        public TimeSpan LayerDuration
        {
            get { return _layerDuration; }
        }

        #endregion

        #region Functions

        public void Clear()
        {
            lock (_regions)
            {
                _regions.Clear();
            }
            _filter.Clear();
        }

        /// <summary>
        /// Optionally closes the session with a copy of the last value marked as the last session value. Its time is at
        /// least 10 ms after the last value, so it is not rejected as a duplicate. String and
        /// DateTime values never get this closing copy.
        /// </summary>
        public void StopRuntime()
        {
            if (_lastAddedValue != null && Cache.ArchiveParamType.WriteLastSessionValue && !(_lastAddedValue.Value is string || _lastAddedValue.Value is DateTime))
            {
                // The current clock is used unless it is not yet 10 ms past the last value; for
                // example, a last value at 12:00:00.000 with the clock at 11:59:59.500 gives
                // 12:00:00.010.
                DateTime lastTime = DateTime.UtcNow;
                if (lastTime < _lastAddedValue.Time + TimeSpan.FromMilliseconds(10))
                {
                    lastTime = _lastAddedValue.Time + TimeSpan.FromMilliseconds(10);
                }
                // The quality keeps its original code bits with the last-session bit added.
                // WriteToEnd filters and appends this value and notifies the provider itself.
                PinValue pin = new PinValue(_lastAddedValue.Value, _lastAddedValue.Quality.Code | (uint)MSQualityBits.LastSessionValue, lastTime);
                WriteToEnd(pin);
            }
            PinValue[] values;
            lock (_regions)
            {
                // Flush forces the filter to release everything it holds so that the session's
                // tail ends up in a region; the provider is notified again only if this produced
                // values.
                _filter.Flush();
                values = _filter.GetValuesToWrite(true);
                WriteToEndRegion(values);
            }
            if (values.Length > 0 && Cache.Provider != null)
            {
                Cache.Provider.OnWrite(Cache, _layer);
            }
        }

        /// <summary>
        /// Periodic maintenance: it ages the first region, traces overlaps and lets the filter
        /// update, then reduces memory according to the layer. Layer -1 drops regions that ended
        /// over an hour ago, and layer 0 is thinned once it holds more than MaxValuesInCache
        /// points. Layers served by a MemoryDataProvider drop regions older than the provider's
        /// maximum duration, and all other layers drop idle regions.
        /// </summary>
        public void Update()
        {
            CheckRegions();
            _filter.Update();
            if (LayerIndex == -1)
            {
                CleanupByTime(DateTime.UtcNow - RTPreReadPeriod);
                return;
            }
            if(LayerIndex == 0)
            {
                int points = PointsCount;
                if (points > MaxValuesInCache)
                {
                    // The level scales with the overflow. For example, 25000 points gives 25000 *
                    // 2 / 10000 = 5, and each region with at least 12 values is resampled using
                    // its span divided by count / 20 as the period.
                    int filteredCount = FilterPoints(points * 2 / MaxValuesInCache);
                    // Compares the points left in resampled regions with the points before;
                    // regions too small to resample count as zero.
                    AlvaVio.Library.TimedTrace.WriteTimed(String.Format("{0} : Filtered {1}% points ({2} -> {3})", _cache, filteredCount * 100 / points, points, filteredCount));
                    _cache.Cache.Server.Statistics.OnFilterRTValues(_cache, points, filteredCount);
                }
            }
            else if(Cache.Provider is MemoryDataProvider)
            {
                CleanupByTime(DateTime.UtcNow - Cache.Provider.Settings.MaxDuration);
            }
            else
            {
                FreeUnused();
            }
        }

        /// <summary>
        /// Removes regions from the front while they end before time, stopping at the first one
        /// that does not; the last region is never removed.
        /// </summary>
        void CleanupByTime(DateTime time)
        {
            lock (_regions)
            {
                LinkedListNode<LayerRegion> region = _regions.First;
                while ((region != null) && (region != _regions.Last) && (region.Value.End < time))
                {
                    LinkedListNode<LayerRegion> delRegion = region;
                    region = region.Next;
                    {
                        if (Cache.Cache.Server.Logger.CachedEnabled)
                        {
                            this.Cache.Cache.Server.Logger.Trace("CleanupByTime", "{0} : (layer {1}) : {2}", Cache, LayerIndex, delRegion);
                        }
                    }
                    _regions.Remove(delRegion);
                }
            }
        }


        /// <summary>
        /// Resamples each region at the given level and sums what each returns. Regions left as
        /// they are return zero, so the total counts only points in resampled regions.
        /// </summary>
        int FilterPoints(int level)
        {
            lock (_regions)
            {
                int result = 0;
                for(LinkedListNode<LayerRegion> node = _regions.First; node != null; node = node.Next)
                {
                    result += node.Value.FilterPoints(level);
                }
                return result;
            }
        }


        /// <summary>
        /// Unlike CleanupByTime, it checks every region except the last and removes each one whose
        /// CanFree reports five idle minutes, wherever it lies in the list.
        /// </summary>
        void FreeUnused()
        {
            lock (_regions)
            {
                LinkedListNode<LayerRegion> region = _regions.First;
                while ((region != null) && (region != _regions.Last))
                {
                    LinkedListNode<LayerRegion> freeRegion = region;
                    region = region.Next;
                    if (freeRegion.Value.CanFree())
                    {
                        if (_cache.Cache.Server.Logger.CachedEnabled)
                        {
                            _cache.Cache.Server.Logger.Trace("FreeUnused", "{0} Free region {1}", _cache.Cache, freeRegion.Value);
                        }
                        _regions.Remove(freeRegion);
                    }
                }
            }
        }

        #endregion
    }
}
