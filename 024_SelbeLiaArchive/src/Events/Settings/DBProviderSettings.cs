/*
 * Holds the editable settings of a database event provider: retention depths, cleaning times and
 * periods, table size limits with cleaning thresholds, write buffer size, tracking period and DB
 * object creation mode. The class is [Serializable]. Its TypeConverter, DisplayName and Category
 * attributes let a property grid show it grouped, and Browsable(false) members are hidden from
 * that grid. Plain fields start with fixed defaults. Nullable fields stay null until they are set
 * or first read; on first read the getter stores a default and returns it. Setters of the size,
 * period and cleaning values throw a plain Exception on out-of-range input before assigning, so a
 * rejected value leaves the old one in place. New builds an instance bound to a connector.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Archive.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Events.Settings
{
    /// <summary>
    /// Настройки провайдера БД
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public class DBProviderSettings : ProviderSettings
    {
        #region Поля
        private TimeSpan _changingDepth = TimeSpan.FromDays(31); //Длительность кеша изменений
        /// <summary>
        /// DataDepth defaults to 356 days here, against 31 days for ChangingDepth; neither setter
        /// checks the range.
        /// </summary>
        private TimeSpan _dataDepth = TimeSpan.FromDays(356);
        
        /// <summary>
        /// Hour and minute pair for changing cleaning, default 12 and 0; the data cleaning pair
        /// below defaults to 13 and 0. Their properties are hidden from the grid and store any int
        /// without a range check.
        /// </summary>
        private int _hourOfChangingCleaning = 12;
        private int _minuteOfChangingCleaning;

        private int _hourOfDataCleaning = 13;
        private int _minuteOfDataCleaning;

        /// <summary>
        /// Default 100 for MinRequestEventCount; its setter stores any int.
        /// </summary>
        private int _minRequestEventCount = 100;

        private bool _useSchedule;

        /// <summary>
        /// Default one day for CleaningPeriod; unlike SpaceCheckPeriod, its setter has no
        /// positivity check.
        /// </summary>
        private TimeSpan _cleaningPeriod = TimeSpan.FromDays(1);

        /// <summary>
        /// From here on, a null field means "not set". Each getter below, except
        /// InitAlarmManagerOnStart, replaces null with its default and writes it back into the
        /// field, so after one read the value is stored and is serialized with the object.
        /// </summary>
        private int? _maxEventsInQueue;
        private TimeSpan? _spaceCheckPeriod;

        /// <summary>
        /// The data table and the changes cache table each get four values: size limit, percent to
        /// start cleaning, goal percent after cleaning, and rows per delete. The defaults are 0,
        /// 105, 90 and 1000 for both tables.
        /// </summary>
        private double? _maxDataSpaceUsed;
        private double? _overheadDataPercentToStartClean;
        private double? _goalDataOverheadPercentAfterClean;
        private long? _maxDataRowToCleanByOneTime;

        private double? _maxCacheSpaceUsed;
        private double? _overheadCachePercentToStartClean;
        private double? _goalCacheOverheadPercentAfterClean;
        private long? _maxCacheRowToCleanByOneTime;

        private TimeSpan? _trackingCyclePeriod;
        private bool? _initAlarmManagerOnStart;

        /// <summary>
        /// Default ReCreateDifferent, kept in a plain field like the non-nullable values above.
        /// </summary>
        private RecreateObjectsMode _recreateObjectsMode = RecreateObjectsMode.ReCreateDifferent;
        #endregion

        /// <summary>
        /// Returns the base ProviderSettings type. Init receives the connector's ID and name.
        /// EventArchiveSettings.SynchronizeProviders compares settings.ID with connector.ID to pair
        /// settings with connectors.
        /// </summary>
        public static ProviderSettings New(DBConnectorHlp connector)
        {
            var settings = new DBProviderSettings();
            settings.Init(connector.ID, connector.Name);
            return settings;
        }

        #region Properties
        /// <summary>
        /// Длительность кеша изменений
        /// </summary>
        [DisplayName("Длительность кеша изменений")]
        [Category("Ограничения")]
        public TimeSpan ChangingDepth
        {
            get { return _changingDepth; }
            set { _changingDepth = value; }
        }

        /// <summary>
        /// Режим создания объектов БД
        /// </summary>
        [DisplayName("Режим создания объектов БД")]
        [Category("БД")]
        public RecreateObjectsMode RecreateObjectsMode
        {
            get { return _recreateObjectsMode; }
            set { _recreateObjectsMode = value; }
        }
        
        [DisplayName("Длительность")]
        [Category("Ограничения")]
        public TimeSpan DataDepth
        {
            get { return _dataDepth; }
            set { _dataDepth = value;}
        }

        [Browsable(false)]
        public int HourOfChangingCleaning
        {
            get { return _hourOfChangingCleaning; }
            set { _hourOfChangingCleaning = value; }
        }

        [Browsable(false)]
        public int MinuteOfChangingCleaning
        {
            get { return _minuteOfChangingCleaning; }
            set { _minuteOfChangingCleaning = value; }
        }

        [Browsable(false)]
        public int HourOfDataCleaning
        {
            get { return _hourOfDataCleaning; }
            set { _hourOfDataCleaning = value; }
        }

        [Browsable(false)]
        public int MinuteOfDataCleaning
        {
            get { return _minuteOfDataCleaning; }
            set { _minuteOfDataCleaning = value; }
        }

        [DisplayName("Минимальное количество сообщений в запросе")]
        [Category("Чтение")]
        public int MinRequestEventCount
        {
            get { return _minRequestEventCount; }
            set { _minRequestEventCount = value; }
        }

        [Browsable(false)]
        public bool UseSchedule
        {
            get { return _useSchedule; }
            set { _useSchedule = value; }
        }

        [DisplayName("Период задачи очистки")]
        [Category("Очистка")]
        public TimeSpan CleaningPeriod
        {
            get { return _cleaningPeriod; }
            set { _cleaningPeriod = value; }
        }
        #region Скрытые параметры

        [DisplayName("Максимальный размер буфера сообщений")]
        [Category("Запись")]
        public int MaxEventsInQueue
        {
            set { _maxEventsInQueue = value; }
            get
            {
                // Stores 100000 on first read of an unset value; the setter takes any int,
                // including zero or negative.
                _maxEventsInQueue = _maxEventsInQueue ?? 100000;
                return _maxEventsInQueue.Value;
            }
        }

        [DisplayName("Период контроля объема базы")]
        [Category("Очистка")]
        public TimeSpan SpaceCheckPeriod
        {
            set
            {
                // Zero and negative periods throw before assignment, so a rejected value keeps the
                // previous one; an unset period reads as one day.
                if (value <= TimeSpan.Zero)
                    throw new Exception("Должен быть положительным");
                _spaceCheckPeriod = value;
            }
            get
            {
                _spaceCheckPeriod = _spaceCheckPeriod ?? TimeSpan.FromDays(1);
                return _spaceCheckPeriod.Value;
            }
        }

        [DisplayName("Максимальный объем таблицы данных (Мб) 0 - не контролировать")]
        [Category("Ограничения")]
        public double MaxDataSpaceUsed
        {
            set
            {
                // Only negatives throw here, so 0 is accepted; the display name describes 0 as no
                // size control. Unset reads as 0.
                if (value < 0)
                    throw new Exception("Должен быть положительным");
                _maxDataSpaceUsed = value;
            }
            get
            {
                _maxDataSpaceUsed = _maxDataSpaceUsed ?? 0;
                return _maxDataSpaceUsed.Value;
            }
        }

        [DisplayName("Процент от максимального объема для запуска очистки таблицы данных")]
        [Category("Очистка")]
        [Browsable(false)]
        public double OverheadDataPercentToStartClean
        {
            set
            {
                // Unlike the size limits, zero is rejected here as well as negatives. Default 105
                // on first read. The start and goal percents are set independently; with the
                // defaults of 105 and 90, the goal lies below the start value.
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _overheadDataPercentToStartClean = value;
            }
            get
            {
                _overheadDataPercentToStartClean = _overheadDataPercentToStartClean ?? 105;
                return _overheadDataPercentToStartClean.Value;
            }
        }

        [DisplayName("Процент от максимального объема, до которого очищать таблицу данных")]
        [Category("Очистка")]
        [Browsable(false)]
        public double GoalDataOverheadPercentAfterClean
        {
            set
            {
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _goalDataOverheadPercentAfterClean = value;
            }
            get
            {
                _goalDataOverheadPercentAfterClean = _goalDataOverheadPercentAfterClean ?? 90;
                return _goalDataOverheadPercentAfterClean.Value;
            }
        }

        [DisplayName("Максимально количество строк для удаления за один запрос из таблицы данных")]
        [Category("Очистка")]
        [Browsable(false)]
        public long MaxDataRowToCleanByOneTime
        {
            set
            {
                // Rows per delete must be at least 1; unset reads as 1000.
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _maxDataRowToCleanByOneTime = value;
            }
            get
            {
                _maxDataRowToCleanByOneTime = _maxDataRowToCleanByOneTime ?? 1000;
                return _maxDataRowToCleanByOneTime.Value;
            }
        }

        [DisplayName("Максимальный объем таблицы кеша изменений (Мб) 0 - не контролировать")]
        [Category("Ограничения")]
        public double MaxCacheSpaceUsed
        {
            set
            {
                // Same rule as MaxDataSpaceUsed: negatives throw, 0 is stored, unset reads as 0.
                if (value < 0)
                    throw new Exception("Должен быть положительным");
                _maxCacheSpaceUsed = value;
            }
            get
            {
                _maxCacheSpaceUsed = _maxCacheSpaceUsed ?? 0;
                return _maxCacheSpaceUsed.Value;
            }
        }

        [DisplayName("Процент от максимального объема для запуска очистки таблицы кеша изменений")]
        [Category("Очистка")]
        [Browsable(false)]
        public double OverheadCachePercentToStartClean
        {
            set
            {
                // The cache thresholds mirror the data table ones, with the same defaults of 105
                // and 90 and the same rejection of zero and negatives.
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _overheadCachePercentToStartClean = value;
            }
            get
            {
                _overheadCachePercentToStartClean = _overheadCachePercentToStartClean ?? 105;
                return _overheadCachePercentToStartClean.Value;
            }
        }

        [DisplayName("Процент от максимального объема, до которого очищать таблицу кеша изменений")]
        [Category("Очистка")]
        [Browsable(false)]
        public double GoalCacheOverheadPercentAfterClean
        {
            set
            {
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _goalCacheOverheadPercentAfterClean = value;
            }
            get
            {
                _goalCacheOverheadPercentAfterClean = _goalCacheOverheadPercentAfterClean ?? 90;
                return _goalCacheOverheadPercentAfterClean.Value;
            }
        }

        [DisplayName("Максимально количество строк для удаления за один запрос из таблицы кеша изменений")]
        [Category("Очистка")]
        [Browsable(false)]
        public long MaxCacheRowToCleanByOneTime
        {
            set
            {
                // Same 1000 default and at-least-1 rule as MaxDataRowToCleanByOneTime.
                if (value <= 0)
                    throw new Exception("Должен быть положительным");
                _maxCacheRowToCleanByOneTime = value;
            }
            get
            {
                _maxCacheRowToCleanByOneTime = _maxCacheRowToCleanByOneTime ?? 1000;
                return _maxCacheRowToCleanByOneTime.Value;
            }
        }

        [DisplayName("Период задачи отслеживания изменений ")]
        [Category("Отслеживание изменений")]
        public TimeSpan TrackingCyclePeriod
        {
            set { _trackingCyclePeriod = value; }
            get
            {
                // Unset reads as five seconds; the setter stores any TimeSpan, without the
                // positivity check that SpaceCheckPeriod has.
                _trackingCyclePeriod = _trackingCyclePeriod ?? TimeSpan.FromSeconds(5);
                return _trackingCyclePeriod.Value;
            }
        }

        [DisplayName("Загружать активные сообщения при старте")]
        [Category("Чтение")]
        public bool InitAlarmManagerOnStart
        {
            set { _initAlarmManagerOnStart = value; }
            get
            {
                // Unlike the getters above, this one does not write the default back. An unset
                // field stays null and keeps reading as true until a value is assigned.
                if (!_initAlarmManagerOnStart.HasValue)
                    return true; // по умолчанию грузим

                return _initAlarmManagerOnStart.Value;
            }
        }
        #endregion
        #endregion
    }
}
