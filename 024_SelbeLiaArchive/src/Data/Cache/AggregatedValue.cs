/*
 * Plain holder for one aggregated value's start and end times.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Cache
{
    public class AggregatedValue
    {
        public DateTime StartTime;
        public DateTime EndTime;
    }
}
