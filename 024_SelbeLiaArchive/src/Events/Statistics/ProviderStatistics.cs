/*
 * Groups one database provider's statistics for a property grid. It owns a reading counter and, on
 * each access, reads the writing, tracking and cleaning statistics from the provider's current
 * Writer, Tracking and Cleaner. Because these are fetched live rather than stored, they follow
 * whatever objects the provider holds at that moment. A section is null when the provider has no
 * such object.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;
using SelbeLia.Archive.Events.Cleaning;

namespace SelbeLia.Archive.Events.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ProviderStatistics
    {
        #region Поля
        private readonly DBProviderBase _providerBase;
        /// <summary>
        /// Built with a one-hour span, like the counters in WritingStatistics and SystemStatistics.
        /// </summary>
        private readonly PeriodCounter _reading = new PeriodCounter(TimeSpan.FromHours(1));
        #endregion

        #region Конструктор
        public ProviderStatistics(DBProviderBase providerBase)
        {
            _providerBase = providerBase;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Статистика чтения
        /// </summary>
        [DisplayName("Чтение")]
        public PeriodCounter ReadingStatistic => _reading;

        /// <summary>
        /// Статистика записи
        /// </summary>
        [DisplayName("Запись")]
        public WritingStatistics WritingStatistic
        {
            get
            {
                EventWriterBase writer = _providerBase.Writer;
                return writer == null ? null : writer.Statistic;
            }
        }

        /// <summary>
        /// Статистика отслеживания
        /// </summary>
        [DisplayName("Отслеживание")]
        public TrackingStatistics TrackingStatistic
        {
            get
            {
                ProviderTrackingBase tracking = _providerBase.Tracking;
                return tracking == null ? null : tracking.Statistic;
            }
        }

        /// <summary>
        /// Статистика очистки
        /// </summary>
        [DisplayName("Очистка")]
        public CleaningStatistics CleaningStatistic
        {
            get
            {
                CleanerBase cleaner = _providerBase.Cleaner;
                return cleaner == null ? null : cleaner.Statistic;
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string, so any display that uses ToString shows no text for the object
        /// itself, only its expanded properties.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
