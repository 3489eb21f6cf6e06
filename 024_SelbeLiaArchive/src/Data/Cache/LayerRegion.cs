/*
 * Base for the regions a CacheLayer keeps. It stores the owning layer, the time precision of the
 * layer's cache and the last-use time, and provides defaults that hold no values, so a subclass
 * without storage reads nothing and ignores writes. CanFree reports a region that has been idle
 * for five minutes since construction or its last Used call.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Hlp;
using AlvaVio.Library.Types;

namespace SelbeLia.Archive.Data.Cache
{
    public abstract class LayerRegion
    {
        readonly CacheLayer _layer;

        /// <summary>
        /// Copied from the cache at construction; FullLayerRegion treats values this close together
        /// as duplicates.
        /// </summary>
        protected TimeSpan _timePrecision;

        /// <summary>
        /// Set on tail regions opened for runtime appends; CacheLayer appends runtime values only
        /// to a last region that carries this flag.
        /// </summary>
        public bool LastRegion = false;
        
        public abstract DateTime Start { get; }

        public abstract DateTime End { get; }

        public abstract void UpdateStartTime(DateTime minTime);

        public CacheLayer Layer
        {
            get { return _layer; }
        }

        public Interval Interval
        {
            get { return new Interval(Start, End); }
        }

        protected void Used()
        {
            _lastUsed = DateTime.UtcNow;
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual PinValue[] ValuesAsArray
        {
            get { return new PinValue[0]; }
        }

        public virtual void Write(PinValue[] values, DateTime prevTime, DateTime nextTime)
        {
        }
        
        public virtual void Read(SortedList<DateTime, PinValue> values, IntervalsList intervals, ref bool leftBound, ref bool rightBound)
        {
        }
        
        public bool CanFree()
        {
            if (DateTime.UtcNow - _lastUsed >= TimeSpan.FromMinutes(5))
            {
                return true;
            }
            return false;
        }

        private DateTime _lastUsed = DateTime.UtcNow;

        public LayerRegion(CacheLayer layer)
        {
            _layer = layer;
            _timePrecision = layer.Cache.TimePrecision;
        }

        public override string ToString()
        {
            return String.Format("[From {0} to {1}]", Start, End);
        }

        public virtual int FilterPoints(int level)
        {
            return 0;
        }
    }
}
