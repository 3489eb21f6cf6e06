/*
 * Represents a stretch of time with known bounds and no values: it keeps the base class's zero
 * Count and a Read that adds nothing.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Cache
{
    public class EmptyLayerRegion : LayerRegion
    {
        #region Data members

        DateTime _start;

        DateTime _end;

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

        public EmptyLayerRegion(CacheLayer layer, DateTime start, DateTime end) : base(layer)
        {
            _start = start;
            _end = end;
        }

        public override void UpdateStartTime(DateTime minTime)
        {
            // Moves the start to minTime, but never past the end.
            _start = (minTime > _end ? _end : minTime);
        }
    }
}
