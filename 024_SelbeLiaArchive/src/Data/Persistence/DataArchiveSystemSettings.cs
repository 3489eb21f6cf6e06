/*
 * Defines the archive configuration model: project-wide parameter types, their layer retention
 * settings and per-provider settings. A DataArchiveSystemSettings is stored in binary form on the
 * project's system tree root. FromProject loads it and must run Init so the unserialized server
 * and back-references are restored. A pin's effective settings are resolved in three steps:
 * GetPinParamTypeID picks the type from the pin's own value or from its scale or data type.
 * GetPinParamTypeByID layers the pin's property overrides over that type's values. GetPinParamType
 * then applies the result to a clone, so the shared types in ParamTypes stay unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Timer = System.Timers.Timer;

namespace SelbeLia.Archive.Data.Persistence
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ArchiveParamType
    {
        public const int AnalogParamId = -1;
        public const int DiscreteParamId = -2;
        public const int EnumParamId = -3;
        public const int IntervalParamId = -4;
        public const int SystemParamId = -5;
        public const int OtherParamId = -6;
        /// <summary>
        /// Each of these static instances gets its own fresh system settings object, so its layer
        /// list follows the default layer configuration, not a project's.
        /// </summary>
        public static readonly ArchiveParamType Default = new ArchiveParamType(0, "По умолчанию", new DataArchiveSystemSettings());

        public static readonly ArchiveParamType AllValues = new ArchiveParamType(-1, "Все значения", new DataArchiveSystemSettings())
        {
            WriteByChange = false,
            WriteByTime = true,
            PeriodForceWrite = TimeSpan.Zero,
            WriteLastSessionValue = false
        };

        /// <summary>
        /// This back-reference is not serialized, so after loading it is null until
        /// DataArchiveSystemSettings.Init reassigns it. Layers depends on it.
        /// </summary>
        [NonSerialized]
        private DataArchiveSystemSettings _systemSettings;
        
        private readonly int _id;
        private string _name;
        private double _deadbandPercent;
        private double _deadband;
        private bool _writeByTime;
        private bool _writePrePeriodValue;
        private DataLayerFilterType _filterType;
        /// <summary>
        /// Nullable so that an unset value reads as true in WriteLastSessionValue.
        /// </summary>
        private bool? _writeLastSessionValue;
        private bool _isExternalArchive;

        private TimeSpan _periodForceWrite = TimeSpan.Zero;
        private bool _writeByChange = true;

        private List<ParamTypeLayerSettings> _layers = new List<ParamTypeLayerSettings>();
        private ParamTypeRawLayerSettings _rawLayer = new ParamTypeRawLayerSettings();

        /// <summary>
        /// When not None, the first read of WriteByTime, WriteByChange or WritePrePeriodValue
        /// expands this mode into the flag fields and then clears it.
        /// </summary>
        private DataArchiveWriteMode _writeMode = DataArchiveWriteMode.None;

        public ArchiveParamType(int id, string name, DataArchiveSystemSettings systemSettings)
        {
            _id = id;
            _name = name;
            _systemSettings = systemSettings;
        }


        /// <summary>
        /// Examples: bool maps to DiscreteParamId (-2); int or double, being primitive, map to
        /// AnalogParamId (-1); string, decimal or null map to OtherParamId (-6).
        /// </summary>
        public static int GetDefaultIdForType(Type type)
        {
            if (type == typeof(bool))
                return DiscreteParamId;

            if (type != null && type.IsPrimitive)
                return AnalogParamId;

            return OtherParamId;
        }

        [Browsable(false)]
        public DataArchiveSystemSettings SystemSettings
        {
            get { return _systemSettings; }
            set { _systemSettings = value; }
        }

        [Category("Общие")]
        [DisplayName("ID")]
        public int Id
        {
            get { return _id; }
        }

        [Category("Общие")]
        [DisplayName("Название")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Category("Обработка")]
        [DisplayName("Внешнее формирование архива")]
        public bool IsExternalArchive
        {
            get { return _isExternalArchive; }
            set { _isExternalArchive = value; }
        }

        [Category("Обработка")]
        [DisplayName("Способ формирования слоев")]
        public DataLayerFilterType FilterType
        {
            get { return _filterType; }
            set { _filterType = value; }
        }

        [Browsable(false)]
        [Category("Обработка")]
        [DisplayName("Мертвая зона, %")]
        public double DeadbandPercent
        {
            get { return _deadbandPercent; }
            set { _deadbandPercent = value; }
        }

        [Browsable(false)]
        [Category("Обработка")]
        [DisplayName("Мертвая зона, ед")]
        public double Deadband
        {
            get { return _deadband; }
            set { _deadband = value; }
        }

        [Category("Слои")]
        [ExpandableArray("Name")]
        public List<ParamTypeLayerSettings> Layers
        {
            get
            {
                // The project's layer count is authoritative. This list is resized to match on
                // read, so changing DataLayersSettings.LayerCount takes effect the next time
                // Layers is accessed.
                var dataLayersSettingsLayerCount = _systemSettings.DataLayersSettings.LayerCount;

                // Resizing and renaming happen only when the count differs. A rename in
                // DataLayersSettings with an unchanged count is therefore not copied here.
                if (_layers == null || _layers.Count != dataLayersSettingsLayerCount)
                {
                    if (_layers == null) _layers = new List<ParamTypeLayerSettings>();
                    // Extra entries are cut from the end and missing ones are appended with
                    // defaults (store on, 30 days). For example, 5 stored layers against 3
                    // configured keeps the first 3.
                    if (_layers.Count > dataLayersSettingsLayerCount)
                        _layers.RemoveRange(dataLayersSettingsLayerCount, _layers.Count - dataLayersSettingsLayerCount);
                    while (_layers.Count < dataLayersSettingsLayerCount) _layers.Add(new ParamTypeLayerSettings());

                    for (int i = 0; i < dataLayersSettingsLayerCount; i++)
                    {
                        // Each entry takes the name of the project layer at the same index, so the
                        // entries line up with TypeDataLayerSettings by position.
                        _layers[i].Name = _systemSettings.DataLayersSettings.TypeDataLayerSettings[i].Name;
                    }
                }
                return _layers;
            }
            set { _layers = value; }
        }

        [Category("Слои")]
        [DisplayName("Основной")]
        public ParamTypeRawLayerSettings RawLayer
        {
            get
            {
                if (_rawLayer == null) { _rawLayer = new ParamTypeRawLayerSettings(); }
                return _rawLayer;
            }
            set { _rawLayer = value; }
        }

        [Browsable(false)]
        [Category("Обработка")]
        [DisplayName("Период принудительной записи")]
        public TimeSpan PeriodForceWrite
        {
            get { return _periodForceWrite; }
            set { _periodForceWrite = value; }
        }

        [Browsable(false)]
        [Category("Обработка")]
        [DisplayName("Записывать значение при останове")]
        public bool WriteLastSessionValue
        {
            // An unset value reads as true.
            get { return _writeLastSessionValue ?? true; }
            set { _writeLastSessionValue = value; }
        }

        [Browsable(false)]
        public bool WriteByTime
        {
            get
            {
                if (_writeMode != DataArchiveWriteMode.None ) 
                    LoadFromWriteMode();
                return _writeByTime;
            }
            set { _writeByTime = value; }
        }

        [Browsable(false)]
        public bool WriteByChange
        {
            get
            {
                if (_writeMode != DataArchiveWriteMode.None ) 
                    LoadFromWriteMode();
                return _writeByChange;
            }
            set { _writeByChange = value; }
        }

        [Browsable(false)]
        public bool WritePrePeriodValue
        {
            get
            {
                if (_writeMode != DataArchiveWriteMode.None ) 
                    LoadFromWriteMode();
                return _writePrePeriodValue;
            }
            set { _writePrePeriodValue = value; }
        }

        [Browsable(false)]
        public bool WriteAllValues
        {
            // True means time-based writing with no force period, which records every value.
            get { return WriteByTime && PeriodForceWrite == TimeSpan.Zero; }
        }
        
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The mode is applied once: OnlyChanges turns on change writing; Periodical also turns on
        /// the pre-period value; AllValues turns on time writing and zeroes the period. Any
        /// non-zero force period then also turns on time writing, and the mode is reset to None so
        /// later reads skip this.
        /// </summary>
        private void LoadFromWriteMode()
        {
            switch (_writeMode)
            {
                case DataArchiveWriteMode.OnlyChanges:
                    _writeByChange = true;
                    break;
                case DataArchiveWriteMode.Periodical:
                    _writeByChange = true;
                    _writePrePeriodValue = true;
                    break;
                case DataArchiveWriteMode.AllValues:
                    _writeByTime = true;
                    _periodForceWrite = TimeSpan.Zero;
                    break;
            }
            if (_periodForceWrite != TimeSpan.Zero)
                _writeByTime = true;
            _writeMode = DataArchiveWriteMode.None;
        }

        /// <summary>
        /// The clone shares the same layer list and raw layer object, so edits to those affect the
        /// source as well. _writeLastSessionValue and _writeMode are not copied, so the clone reads
        /// WriteLastSessionValue as true until it is set.
        /// </summary>
        public ArchiveParamType Clone()
        {
            return new ArchiveParamType(_id, _name, _systemSettings)
            {
                _deadband = _deadband,
                _deadbandPercent = _deadbandPercent,
                _filterType = _filterType,
                _layers = _layers,
                _periodForceWrite = _periodForceWrite,
                _rawLayer = _rawLayer,
                _writeByChange = _writeByChange,
                _writeByTime = _writeByTime,
                _writePrePeriodValue = _writePrePeriodValue,
                _isExternalArchive = _isExternalArchive
            };
        }
        
        /// <summary>
        /// Layer numbers follow AllLayers keys: 1 is the raw layer and 2 and up index Layers. For
        /// example, 3 returns Layers[1]. Other numbers, including -1 and values past the end,
        /// return null.
        /// </summary>
        public ParamTypeLayerSettings GetLayerSettings(int layer)
        {
            if (layer == 1)
                return RawLayer;

            var layers = Layers;

            if (layer >= 2 && layer - 2 < layers.Count)
                return layers[layer - 2];

            return null;
        }
    }

    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ParamTypeRawLayerSettings : ParamTypeLayerSettings
    {
    }

    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ParamTypeLayerSettings
    {
        private string _name;

        [DisplayName("Хранить")]
        public bool Store
        {
            get { return _store; }
            set { _store = value; }
        }

        [DisplayName("Длительность")]
        public TimeSpan MaxDuration
        {
            get { return _maxDuration; }
            set { _maxDuration = value; }
        }
        
        [DisplayName("Название")]
        [RefreshProperties(RefreshProperties.All)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// New layers default to being stored and kept for 30 days.
        /// </summary>
        private bool _store = true;
        private TimeSpan _maxDuration = TimeSpan.FromDays(30);
    }


    [Serializable]
    [SerializationType(SerializationType.Binary)]
    public class DataArchiveSystemSettings : PersistStreamImpl
    {
        [NonSerialized]
        private IProjectHlp _project;
        [NonSerialized]
        private DataServer _server;
        
        private DataLayersSettings _dataLayersSettings;

        /// <summary>
        /// Provider settings are keyed by provider id and filled lazily by GetProviderSettings.
        /// They are serialized with the rest of the settings.
        /// </summary>
        private Dictionary<int, DataProviderSettings> _providers = new Dictionary<int, DataProviderSettings>();
        private Dictionary<int, ArchiveParamType> _paramTypes = new Dictionary<int, ArchiveParamType>();
        /// <summary>
        /// Maps a pin scale id to a parameter type id. GetPinParamTypeID uses it before falling
        /// back to the pin's data type.
        /// </summary>
        private Dictionary<int, int> _paramScaleToType = new Dictionary<int, int>();

        public DataArchiveSystemSettings()
        {
            _dataLayersSettings = new DataLayersSettings();
            
            // Six built-in parameter types are created, each pointing back to this instance so
            // their Layers can read the layer configuration.
            _paramTypes.Add(ArchiveParamType.AnalogParamId, new ArchiveParamType(ArchiveParamType.AnalogParamId, "Аналоговые", this));
            _paramTypes.Add(ArchiveParamType.DiscreteParamId, new ArchiveParamType(ArchiveParamType.DiscreteParamId, "Дискретные", this));
            _paramTypes.Add(ArchiveParamType.EnumParamId, new ArchiveParamType(ArchiveParamType.EnumParamId, "Перечислимые", this));
            _paramTypes.Add(ArchiveParamType.IntervalParamId, new ArchiveParamType(ArchiveParamType.IntervalParamId, "Интервальные", this));

            var sysParam = new ArchiveParamType(ArchiveParamType.SystemParamId, "Системные", this);
            // Reading Layers here pads the new system type's list to the current layer count. The
            // 365-day retention is therefore set on real entries, not on an empty list.
            foreach (var layer in sysParam.Layers)
            {
                layer.MaxDuration = TimeSpan.FromDays(365);
            }
            _paramTypes.Add(ArchiveParamType.SystemParamId, sysParam);

            _paramTypes.Add(ArchiveParamType.OtherParamId, new ArchiveParamType(ArchiveParamType.OtherParamId, "Другие", this));
        }

        private void Init(IProjectHlp project)
        {
            // Runs once per instance. Later calls with any project are ignored.
            if (_project != null)
                return;
            
            _project = project;

            _server = _project.GetService<DataServer>();

            // A deserialized settings object may lack the Other type, and GetDefaultIdForType can
            // return its id, so it is added here if missing.
            if (!_paramTypes.ContainsKey(ArchiveParamType.OtherParamId))
            {
                _paramTypes.Add(ArchiveParamType.OtherParamId, new ArchiveParamType(ArchiveParamType.OtherParamId, "Другие", this));
            }

            // The back-reference is not serialized, so every loaded type has it reassigned here.
            foreach (var p in _paramTypes.Values)
            {
                p.SystemSettings = this;
            }
        }

        public DataLayersSettings DataLayersSettings
        {
            get { return _dataLayersSettings; }
            set { _dataLayersSettings = value; }
        }

        public Dictionary<int, DataLayerSettings> AllLayers
        {
            get
            {
                // A new dictionary is built on each call. Keys are -1 for the temporary layer, 1
                // for the main layer and i+2 for each configured layer, so 3 configured layers
                // give keys -1, 1, 2, 3, 4.
                var res = new Dictionary<int, DataLayerSettings>() { { -1, new DataLayerSettings("Временный") }, { 1, new DataLayerSettings("Основной") } };
                
                for (int i = 0; i < _dataLayersSettings.LayerCount; i++)
                    res[i + 2] = _dataLayersSettings.TypeDataLayerSettings[i];

                return res;
            }
        }

        public List<DataProviderSettings> Providers
        {
            get
            {
                List<DataProviderSettings> res = new List<DataProviderSettings>();
                
                // The server is set only by Init. Before that, the list is empty.
                if( _server == null)
                    return res;

                _server.UpdateProviders();

                foreach (var i in _server.Providers)
                {
                    // Id and Name are copied from the live provider on every read, so stored
                    // values follow the provider's current identity.
                    DataProviderSettings set = GetProviderSettings(i);
                    set.Id = i.Id;
                    set.Name = i.Name;
                    res.Add(set);
                }
                
                return res;
            }
        }

        public DataProviderSettings GetProviderSettings(SelbeLia.Archive.Data.Providers.DataProviderBase provider)
        {
            DataProviderSettings res;

            // The first request for a provider creates its default settings and stores them, so
            // later calls and saves return the same object.
            if (!_providers.TryGetValue(provider.Id, out res))
            {
                res = provider.CreateDefaultSettings();
                _providers.Add(provider.Id, res);
            }

            return res;
        }

        public Dictionary<int, ArchiveParamType> ParamTypes
        {
            get { return _paramTypes; }
        }

        public Dictionary<int, int> ParamScaleToType
        {
            get { return _paramScaleToType; }
        }

        public static DataArchiveSystemSettings FromProject(IProjectHlp project)
        {
            DataArchiveSystemSettings res =
                ((ITreeObjectHlp)project.SystemTreeRootItem).Properties.GetObjectProperty<DataArchiveSystemSettings>(
                    CatID.DATA_ARCHIVE, (int)DataArchiveProperties.SystemSettings, false, true);

            // Init must run before the settings are used, because server and back-references are
            // not serialized.
            res.Init(project);
           
            return res;
        }

        public void SaveToProject(IProjectHlp project)
        {
            ((ITreeObjectHlp)project.SystemTreeRootItem).Properties.SetObjectProperty(
                CatID.DATA_ARCHIVE, (int)DataArchiveProperties.SystemSettings, this);
        }

        public Inheritable<int> GetPinParamTypeID(ITreePinHlp pin)
        {
            // ObjectValue receives the pin's own setting and ParentValue receives the default
            // chosen below.
            Inheritable<int> res = new Inheritable<int>();

            res.ObjectValue = pin.Properties.GetProperty(
                    CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.ParamType, false, null);

            if (res.Inherited)
            {
                // When the pin has no value in the pin-settings category, an int under the
                // DATA_ARCHIVE category is used instead. It is moved to the pin-settings category
                // and cleared from the old one, so the next call finds it directly.
                var old = pin.Properties.GetProperty(CatID.DATA_ARCHIVE, (int) DataArchiveProperties.ParamType, false,
                    null);

                if (old is int)
                {
                    res.ObjectValue = old;
                    pin.Properties.SetProperty(CatID.DATA_ARCHIVE, (int) DataArchiveProperties.ParamType, null);
                    pin.Properties.SetProperty(CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.ParamType, old);
                }
            }

            int paramByDefault;
            IPinScaleHlp scale = pin.PinScale;

            // The default comes from ParamScaleToType when the pin has an existing scale with a
            // mapping. Otherwise it comes from the pin's data type, for example -2 for a bool pin
            // without a mapped scale.
            if (scale == null || !scale.ExistsScale || !ParamScaleToType.TryGetValue(scale.Id, out paramByDefault))
                paramByDefault = ArchiveParamType.GetDefaultIdForType(pin.DesignType);

            res.ParentValue = paramByDefault;

            return res;
        }

        public ArchiveParamType GetPinParamTypeByID(int paramTypeId, ITreePinHlp pin, ArchiveParamTypeRedefinitions def)
        {
            // Each def field gets the pin's own property as ObjectValue; the parameter type's
            // value is set as ParentValue further down.
            def.Deadband.ObjectValue = pin.Properties.GetProperty(
                CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.DeadBand, false, null);

            ArchiveParamType res;
            IPinScaleHlp scale;

            if (def.Deadband.Inherited)
            {
                var dbold = pin.Properties.GetProperty(
                    CatID.DATA_ARCHIVE, (int)DataArchiveProperties.DeadBand, false, null);

                // As with the type id, an int deadband under DATA_ARCHIVE is moved into the
                // pin-settings category.
                if (dbold is int)
                {
                    def.Deadband.ObjectValue= dbold;
                    pin.Properties.SetProperty(CatID.DATA_ARCHIVE, (int)DataArchiveProperties.DeadBand, null);
                    pin.Properties.SetProperty(CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.DeadBand, dbold);
                }
            }

            def.WriteByChange.ObjectValue = pin.Properties.GetProperty(
                CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.ValueByChangeModeEnabled, 
                true, null);

            def.WritePrePeriodValue.ObjectValue = pin.Properties.GetProperty(
                CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.PrevValueInPeriodEnabled,
                true, null);

            def.WriteByTime.ObjectValue = pin.Properties.GetProperty(
                CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.ByTimeModeEnabled,
                true, null);

            def.PeriodForceWrite.ObjectValue = pin.Properties.GetProperty(
                CatID.DATA_ARCHIVE_PIN_SETTINGS, (int)DataArchiveValuePinSettings.WritePeriod,
                true, null);

            try
            {
                // An unknown id makes the indexer throw. The exception is traced with the pin name
                // and the pin's default type for its data type is used instead.
                res = ParamTypes[paramTypeId];
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, pin.DisplayName);
                res = ParamTypes[ArchiveParamType.GetDefaultIdForType(pin.DesignType)];
            }

            scale = pin.PinScale;
            // A percentage deadband applies only to interval scales. For example, 0.5 % of a range
            // of 200 gives a deadband of 1.0. Otherwise the type's absolute Deadband is used.
            if (scale != null && res.DeadbandPercent != 0 && scale.ScaleType == EScaleType.ST_INTERVAL)
                def.Deadband.ParentValue = (res.DeadbandPercent * scale.Range) / 100.0;
            else
                def.Deadband.ParentValue = res.Deadband;
            
            var archive = pin.GetParent(EParentType.ptFB);
            // Under an OPC HDA archive the defaults are replaced by plain time-based writing with
            // a 0 period, which writes every value. The pin's own overrides still sit on top.
            if (archive.ObjectType == EObjectType.otOPCHDA)
            {
                def.WriteByChange.ParentValue = false;
                def.WritePrePeriodValue.ParentValue = false;
                def.WriteByTime.ParentValue = true;
                def.PeriodForceWrite.ParentValue = 0;
            }
            else
            {
                def.WriteByChange.ParentValue = res.WriteByChange;
                def.WritePrePeriodValue.ParentValue = res.WritePrePeriodValue;
                def.WriteByTime.ParentValue = res.WriteByTime;
                // Periods are held in milliseconds in the pin properties, so a 1-minute type
                // period becomes 60000.
                def.PeriodForceWrite.ParentValue = (int) res.PeriodForceWrite.TotalMilliseconds;
            }

            // def.WriteAllValues is checked after the parent values are set, so it reflects the
            // pin's overrides too. A controller above the archive also disables writing the last
            // session value.
            if (def.WriteAllValues || archive.GetParent(EParentType.ptController) != null)
                def.WriteLastSessionValue.Value = false;
            else
                def.WriteLastSessionValue.Value = res.WriteLastSessionValue;

            // This is the shared instance from ParamTypes, not a copy. GetPinParamType clones it
            // before applying the resolved values.
            return res;
        }

        public ArchiveParamType GetPinParamType(ITreePinHlp pin)
        {
            ArchiveParamTypeRedefinitions def = new ArchiveParamTypeRedefinitions();

            // Cloning keeps the shared type in ParamTypes unchanged while the pin's resolved
            // values are written onto the copy.
            var res = GetPinParamTypeByID(GetPinParamTypeID(pin).Value, pin, def).Clone();
            res.Deadband = def.Deadband.Value;
            res.WriteByChange = def.WriteByChange.Value;
            res.WritePrePeriodValue = def.WritePrePeriodValue.Value;
            res.WriteByTime = def.WriteByTime.Value;
            res.PeriodForceWrite = TimeSpan.FromMilliseconds(def.PeriodForceWrite.Value);
            // Writing every value makes a separate pre-period value pointless, so that flag is
            // cleared.
            if(res.WriteByTime && res.PeriodForceWrite == TimeSpan.Zero)
                res.WritePrePeriodValue = false;
            res.WriteLastSessionValue = def.WriteLastSessionValue.Value;
            return res;
        }

       
    }
}
