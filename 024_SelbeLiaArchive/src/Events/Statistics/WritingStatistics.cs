/*
 * Collects one event writer's counters for display. Period counters cover writes and
 * acknowledgements, and rate counters cover queue additions and queue losses; every counter is
 * built with a one-hour span. WritingQueueFullness is computed on each read from the writer's
 * current queue count and MaxEventsInQueue.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;

namespace SelbeLia.Archive.Events.Statistics
{
    /// <summary>
    /// Статистика записи
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class WritingStatistics
    {
        /// <summary>
        /// Supplies DataToWriteCount and MaxEventsInQueue to WritingQueueFullness. That property
        /// multiplies first, then divides as integers: 2500 queued of 100000 gives 250000 / 100000
        /// = 2, truncated rather than rounded.
        /// </summary>
        readonly EventWriterBase _writerBase;
        readonly PeriodCounter _writeCounter = new PeriodCounter(TimeSpan.FromHours(1));
        readonly PeriodCounter _ackCounter = new PeriodCounter(TimeSpan.FromHours(1));
        readonly RateCounter _addWriteCounter = new RateCounter(TimeSpan.FromHours(1));
        readonly RateCounter _addAckCounter = new RateCounter(TimeSpan.FromHours(1));
        readonly RateCounter _writeQueueLossCounter = new RateCounter(TimeSpan.FromHours(1));
        readonly RateCounter _ackQueueLossCounter = new RateCounter(TimeSpan.FromHours(1));

        public WritingStatistics(EventWriterBase writerBase)
        {
            _writerBase = writerBase;
        }

        /// <summary>
        /// Статистика записи
        /// </summary>
        [DisplayName("Изменений")]
        public PeriodCounter WriteCounter => _writeCounter;

        /// <summary>
        /// Статистика записи завимисых данных
        /// </summary>
        [DisplayName("Квитирования")]
        public PeriodCounter AckCounter => _ackCounter;

        /// <summary>
        /// Статистика записи в очередь
        /// </summary>
        [DisplayName("Добавление изменений")]
        public RateCounter AddWriteCounter => _addWriteCounter;

        /// <summary>
        /// Статистика записи в очередь завимисых данных
        /// </summary>
        [DisplayName("Добавление квитирования")]
        public RateCounter AddAckCounter => _addAckCounter;

        /// <summary>
        /// Заполненность очереди на запись
        /// </summary>
        [DisplayName("Заполненность очереди изменений (%)")]
        public int WritingQueueFullness => (_writerBase.DataToWriteCount * 100) / _writerBase.MaxEventsInQueue;

        /// <summary>
        /// Потери записи в очередь
        /// </summary>
        [DisplayName("Потери очереди изменений")]
        public RateCounter WriteQueueLossCounter => _writeQueueLossCounter;

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
