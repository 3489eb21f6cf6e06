/*
 * Carries a request for aggregated archive data so it can be passed to another source: it adds the
 * requested aggregate kinds and a resample interval to the base data request. A static helper
 * translates OPC HDA aggregate codes into this library's aggregate types.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Interop.OPCHDA;
using SelbeLia.Hlp.Archive;
using AlvaVio.Library.Types;

namespace SelbeLia.Archive.Aggregates
{
    // Класс запроса, чтобы его можно было подавать другому источнику
    [TypeConverter(typeof (PropDispNameTypeConverter))]
	public class AggregatesRequest : Data.DataRequest
    {
		public readonly AggregateType[] Aggregates;

        public readonly TimeSpan ResampleInterval;

        /// <summary>
        /// The arrays are stored by reference, so later changes the caller makes to them show
        /// through in this request. The base request always receives true as its second argument.
        /// </summary>
        public AggregatesRequest(Interval interval, IArchiveItemHandle[] archiveItems, AggregateType[] aggregates, TimeSpan resampleInterval)
            : base(interval, true, archiveItems)
        {
            Aggregates = aggregates;
            this.ResampleInterval = resampleInterval;
        }

		#region Вспомогательные методы для различных конвертаций
		/// <summary>
		/// Only three codes map: average to Average, total to Integral and count to Count. Any
		/// other code throws ArgumentOutOfRangeException carrying the rejected value.
		/// </summary>
		public static AggregateType GetWorkUpTypeByOPCHDA_AGGREGATE(OPCHDA_AGGREGATE aggregate)
        {
            switch (aggregate)
            {
                case OPCHDA_AGGREGATE.OPCHDA_AVERAGE:
                    return AggregateType.Average;
                case OPCHDA_AGGREGATE.OPCHDA_TOTAL:
                    return AggregateType.Integral;
                case OPCHDA_AGGREGATE.OPCHDA_COUNT:
                    return AggregateType.Count;
                default:
                    throw new ArgumentOutOfRangeException("aggregate", aggregate, "Агрегат поддерживается");
            }
        }
		#endregion
    }

}
