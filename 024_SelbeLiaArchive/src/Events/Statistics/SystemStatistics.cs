/*
 * Top-level statistics of the event archive. It acts as an IStatisticHolder named EventArchive and
 * returns itself as StatisticInfo, so its own properties are what gets shown. GetProperties merges
 * the reflected properties with one read-only entry for each provider in the EventServer's
 * AllProviders. This lets the listed properties follow the current providers without extra
 * members.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using AlvaVio.Library;
using AlvaVio.Library.Statistics;
using AlvaVio.Library.Types;
using SelbeLia.RT.Statistic;

namespace SelbeLia.Archive.Events.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class SystemStatistics : CustomTypeDescriptorBase, IStatisticHolder
    {
        #region Поля
        private readonly EventServer _server;
        private readonly PeriodCounter _reading = new PeriodCounter(TimeSpan.FromHours(1));
        #endregion

        #region Конструктор
        public SystemStatistics(EventServer server)
        {
            _server = server;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Статистика чтения
        /// </summary>
        [DisplayName("Чтение")]
        [Category("Чтение")]
        public PeriodCounter ReadingStatistic => _reading;
        #endregion

        #region Реализация IStatisticHolder
        /// <summary>
        /// The holder members carry Browsable(false), so a grid filtering on browsable properties
        /// lists only the reading counter and the provider entries.
        /// </summary>
        [Browsable(false)]
        public TimeSpan WritingTimeout => TimeSpan.FromMinutes(30);

        [Browsable(false)]
        public string StatisticName => "EventArchive";

        [Browsable(false)]
        public object StatisticInfo => this;

        [Browsable(false)]
        public bool ExpandProperties => true;
        #endregion

        #region Переопределения TypeDescriptor
        public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            // Получаем все собственные свойства
            var collection = new PropertyDescriptorCollection(null);
            // Passing true skips custom type descriptors, so this reads the reflected properties
            // and does not call this override again.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this, attributes, true))
                collection.Add(prop);

            // Добавляем свойства хранилищ
            foreach (var provider in _server.AllProviders)
                collection.Add(new ReadOnlyPropertyDescriptor(provider.Statistic, provider.ConnectorName, "Места хранения", null));

            return collection;
        }
        #endregion
    }
}
