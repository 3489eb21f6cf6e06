/*
 * Holds the two tracking counters for display: one built with a zero span for active messages and
 * one with a one-hour span for new messages. ToString returns an empty string.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;

namespace SelbeLia.Archive.Events.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class TrackingStatistics
    {
        //Статистика получения новых сообщений и активных
        private readonly PeriodCounter _activeCounter = new PeriodCounter(TimeSpan.Zero);
        private readonly PeriodCounter _newCounter = new PeriodCounter(TimeSpan.FromHours(1));

        [DisplayName("Получение активных сообщений")]
        public PeriodCounter ActiveCounter => _activeCounter;

        [DisplayName("Получение новых сообщений")]
        public PeriodCounter NewCounter => _newCounter;

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
