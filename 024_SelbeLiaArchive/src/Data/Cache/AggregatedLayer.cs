/*
 * Holds the setup for one aggregation layer of a pin cache: the owning cache, a layer number and a
 * period, plus a list of aggregated values that starts empty.
 */
using System;
using System.Collections.Generic;

namespace SelbeLia.Archive.Data.Cache
{
    public class AggregatedLayer
    {
        private readonly PinCache _cache;
        private readonly int _layer;
        private readonly TimeSpan _period;
        private List<AggregatedValue> _values = new List<AggregatedValue>();

        public AggregatedLayer(PinCache cache, int layer, TimeSpan period)
        {
            _cache = cache;
            _layer = layer;
            _period = period;
        }
    }
}
