/*
 * Holds the values read for one archive item; the aggregate variant also carries intervals.
 * Equality compares only the value arrays, and for aggregates the intervals, through
 * CollectionUtils.
 */
using System;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;

namespace SelbeLia.Archive.Data
{
    public class ItemResult
    {
        public PinValue[] Values;
        public IArchiveItemHandle Item;

        public ItemResult(IArchiveItemHandle item)
        {
            Item = item;
        }

        public override string ToString()
        {
            return CollectionUtils.GetArrayString(Values);
        }

        public override bool Equals(object obj)
        {
            ItemResult rhs = obj as ItemResult;
            if (rhs == null)
                return false;

            // Item is not compared, so results for different handles with equal Values are equal.
            return CollectionUtils.Compare(Values, rhs.Values);
        }
    }

    public class AggregateItemResult : ItemResult
    {
        public AggregateItemResult(IArchiveItemHandle item) : base(item)
        {
        }

        public AlvaVio.Library.Types.Interval[] Intervals;

        public override string ToString()
        {
            return base.ToString() + CollectionUtils.GetArrayString(Intervals);
        }

        public override bool Equals(object obj)
        {
            AggregateItemResult rhs = obj as AggregateItemResult;
            if (rhs == null)
                return false;

            // base.Equals receives obj, so Values are compared first and Intervals only if they
            // match.
            return base.Equals(obj) && CollectionUtils.Compare(Intervals, rhs.Intervals);
        }
    }
}
