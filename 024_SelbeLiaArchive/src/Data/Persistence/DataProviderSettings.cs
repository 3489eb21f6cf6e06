/*
 * Defines the settings objects for archive data providers as they appear in a property grid. A
 * serializable abstract base carries a name, an id and the bound tree object, and database, memory
 * and empty variants add duration and size limits. Of the base fields only _id is serialized; the
 * name, the sub-item flag and the bound object are non-serialized and must be set again after
 * deserialization. CreateObjectSettings builds a per-object copy: the virtual
 * CreateNewObjectSettings supplies a fresh instance, then the id, name and object are copied onto
 * it.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Data.Providers;

namespace SelbeLia.Archive.Data.Persistence
{
    /// <summary>
    /// Абстрактные настройки архива.
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public abstract partial class DataProviderSettings
    {
        [NonSerialized] 
        private string _name;        
        /// <summary>
        /// Provider uses this id to look up the provider.
        /// </summary>
        private int _id;
        [NonSerialized] 
        private bool _includeSubItems;
        [NonSerialized]
        private ITreeItemHlp _objectItem;

        /// <summary>
        /// Each concrete kind supplies its own storage and default; the base only declares the
        /// property with its display name.
        /// </summary>
        [DisplayName("Длительность")]
        [Category("Ограничения")]
        public abstract TimeSpan MaxDuration { get; set; }
        [Browsable(false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Browsable(false)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Browsable(false)]
        public DataProviderBase Provider
        {
            // Resolved on every read through the bound object's project DataServer service, so
            // ObjectItem must be set first.
            get { return ObjectItem.Project.GetService<DataServer>().GetProviderByID(_id); }
        }

        [Browsable(false)]
        public bool IncludeSubItems
        {
            get { return _includeSubItems; }
            set { _includeSubItems = value; }
        }
        [Browsable(false)]
        public ITreeItemHlp ObjectItem { get => _objectItem; set => _objectItem = value; }

        public override string ToString()
        {
            // Name doubles as the object's display text.
            return Name;
        }

        /// <summary>
        /// Создать класс настроек привязанный к объекту.
        /// </summary>
        protected virtual DataProviderSettings CreateNewObjectSettings(ITreeItemHlp objectItem)
        {
            // Subclasses override this to return their own kind; the base yields an empty settings
            // object whose MaxDuration starts at zero.
            return new EmptyProviderObjectSettings();
        }

        /// <summary>
        /// Создать класс настроек привязанный к объекту.
        /// </summary>
        public DataProviderSettings CreateObjectSettings(ITreeItemHlp objectItem)
        {
            // objectItem is passed to the factory and also assigned afterwards, so the result is
            // bound even if an override ignores its argument. IncludeSubItems is not copied and
            // stays false.
            var settings = CreateNewObjectSettings(objectItem);
            settings.Id = Id;
            settings.Name = Name;
            settings.ObjectItem = objectItem;
            return settings;
        }
    }

    /// <summary>
    /// Настройки базы данных.
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public class DbDataProviderSettings : DataProviderSettings
    {
        /// <summary>
        /// Database archives keep 30 days by default; MaxTotalSize and StopWriteOnOverflow start at
        /// 0.
        /// </summary>
        private TimeSpan _maxDuration = TimeSpan.FromDays(30);
        private double _maxTotalSize;
        private int _stopWriteOnOverflow;
        private RecreateObjectsMode _recreateObjectsMode = RecreateObjectsMode.ReCreateDifferent;
        /// <summary>
        /// Zero by default.
        /// </summary>
        private TimeSpan _minWritePeriod = TimeSpan.FromSeconds(0);
        
        /// <summary>
        /// Длительность архива (время за которое сохраняется архивная информация)
        /// </summary>
        [DisplayName("Длительность")]
        [Category("Ограничения")]
        public override TimeSpan MaxDuration
        {
            get { return _maxDuration; }
            set { _maxDuration = value; }
        }
      
        /// <summary>
        /// Максимальный объем архива(совместно с длительностью ограничивает файл архива).
        /// </summary>
        [DisplayName("Объем (Мб)")]
        [Category("Ограничения")]
        public double MaxTotalSize
        {
            get { return _maxTotalSize; }
            set { _maxTotalSize = value; }
        }
         

        /// <summary>
        /// Задает процент заполненности архива, при котором останавливается запись.
        /// </summary>
        [DisplayName("Останавливать запись при заполнении более чем (%)")]
        [Category("Ограничения")]
        public int StopWriteOnOverflow
        {
            get { return _stopWriteOnOverflow; }
            // Zero is kept as is; any other value below 110, negatives included, becomes 110. For
            // example 50 becomes 110 and 120 stays 120.
            set
            {
                // значение 110 - не менее
                if ((value != 0) && (value < 110)) _stopWriteOnOverflow = 110;
                else _stopWriteOnOverflow = value;
            }
        }

        /// <summary>
        /// Режим создания объектов БД
        /// </summary>
        [DisplayName("Режим создания объектов БД")]
        [Category("БД")]
        public RecreateObjectsMode RecreateObjectsMode
        {
            get { return _recreateObjectsMode; }
            set { _recreateObjectsMode = value;}
        }

        /// <summary>
        /// Минимальный период записи для разных параметров(если меньше то пишется реже) 
        /// </summary>
        [DisplayName("Минимальный период записи")]
        [Category("Ограничения")]
        public TimeSpan MinWritePeriod
        {
            get { return _minWritePeriod; }
            set { _minWritePeriod = value;}
        }

    }

    /// <summary>
    /// Дефолтные настройки файла архива. 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class EmptyProviderObjectSettings : DataProviderSettings
    {
        /// <summary>
        /// Hidden from the grid; a plain auto property is enough to satisfy the abstract member.
        /// </summary>
        [Browsable(false)]
        public override TimeSpan MaxDuration { get; set; }
    }

    /// <summary>
    /// Настройки RAM архива.
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public class MemoryDataProviderSettings : DataProviderSettings
    {
        /// <summary>
        /// Memory archives keep one hour by default.
        /// </summary>
        private TimeSpan _maxDuration = TimeSpan.FromHours(1);
        /// <summary>
        /// Still stored and serialized, though Browsable(false) hides it from the grid.
        /// </summary>
        private double _maxTotalSize;

        /// <summary>
        /// Длительность архива (время за которое сохраняется архивная информация)
        /// </summary>
        [DisplayName("Длительность")]
        [Category("Ограничения")]
        public override TimeSpan MaxDuration
        {
            get { return _maxDuration; }
            set { _maxDuration = value; }
        }
        
        /// <summary>
        /// Максимальный объем архива(совместно с длительностью ограничивает кэша архива).
        /// </summary>
        [Browsable(false)]
        [DisplayName("Объем (Мб)")]
        [Category("Ограничения")]
        public double MaxTotalSize
        {
            get { return _maxTotalSize; }
            set { _maxTotalSize = value; }
        }
    }
}
