/*
 * Holds an event filter's settings (severity range, time window, categories, event IDs, qualities,
 * channel and source-type masks, source objects and state flags) and converts them to and from the
 * EVENT_FILTER structure passed over COM. Most public setters go through UpdateFilterPart, which
 * runs the before-update handlers (any of them can cancel by setting Break), applies the value
 * through a small Update method, then runs the after-update handlers and PropertyChanged. Those
 * Update methods also keep _fieldMask in step, setting a criterion's bit when it is in force and
 * clearing it otherwise, and patch _comFilter in place when it is set. Sources are held twice: as
 * "#"+ID strings or uint IDs that serialize, and as resolved tree objects rebuilt lazily from the
 * current project. ToCom allocates CoTaskMem arrays for the structure, and GetCachedComFilter and
 * DisposeComFilter are meant to be used as a pair.
 */
namespace SelbeLia.Hlp.Events
{
    using AlvaVio.Library;
    using AlvaVio.Library.DB;
    using AlvaVio.Library.Gui;
    using AlvaVio.Library.Interop;
    using AlvaVio.Library.Interop.WinAPI;
    using SelbeLia.Common;
    using SelbeLia.Common.TypeConverters;
    using SelbeLia.Common.UIEditors;
    using SelbeLia.Hlp.Pins;
    using SelbeLia.Interfaces;
    using SelbeLia.Resources.Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Binary serialization skips the [NonSerialized] handler lists and resolved-object caches, and
    /// field initializers do not run on deserialization, so each event accessor recreates its list
    /// and each dispatcher checks for null first.
    /// </summary>
    [Serializable]
    public class EventFilterData : INotifyPropertyChanged, IInfoItem, IDisposable
    {
        /// <summary>
        /// Part name reported in the update args and in PropertyChanged when ChildObjects changes.
        /// </summary>
        private const string ChildObjectsPartName = "ChildObjects";
        /// <summary>
        /// When this is non-null, every Update method writes the new value straight into it, and
        /// Dispose releases it.
        /// </summary>
        [NonSerialized]
        private EVENT_FILTER _comFilter;
        /// <summary>
        /// Copied by Clone but not part of the COM structure; hidden from XML and the property
        /// grid.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public EventReadMethod EventReadMethod;
        /// <summary>
        /// Bit set of the criteria marked active. The Update methods set or clear each bit from its
        /// value, and the FieldMask getter also rewrites effSourceType from _eventSourceTypeMask on
        /// every read.
        /// </summary>
        private EEventFilterField _fieldMask;
        private bool _childObjects = true;
        private bool _onlyActual;
        private bool _onlyNotAcked;
        private bool _onlyActualOrNotAcked;
        private bool _onlyObjectComp = true;
        private DateTime? _startTime;
        private DateTime? _endTime;
        private uint[] _eventCategories;
        private SelbeLiaEventTypeMask _eventSourceTypeMask;
        /// <summary>
        /// Plain sources as strings. Entries written by this class have the form "#" followed by
        /// the object ID, e.g. "#42"; ToCom, Sources and UpdateSourceList read them back by
        /// dropping the first character.
        /// </summary>
        private List<string> _sourceList;
        /// <summary>
        /// IDs of sources included with their whole subtree; ToCom prefers this list over
        /// _fullObjectSources.
        /// </summary>
        private List<uint> _fullObjectSourceIds;
        private uint _lowSeverity;
        /// <summary>
        /// Low 0 with high 1000 counts as the unfiltered range: the severity Update methods clear
        /// effSeverity only for exactly this pair.
        /// </summary>
        private uint _highSeverity = 1000;
        private EventID[] _eventIDs;
        private uint[] _qualities;
        private uint _channelMask;
        [Browsable(false)]
        public long ObjectStateId;
        [XmlIgnore]
        [Browsable(false)]
        public EventData.EventDataFlags IgnoreMessagesWithFlags;
        /// <summary>
        /// Handlers are kept in explicit lists instead of compiler-generated event fields; being
        /// [NonSerialized], they are null after binary deserialization until an add or remove
        /// accessor recreates them.
        /// </summary>
        [NonSerialized]
        private List<EventFiltrUpdatedHandler> BeforeFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
        [NonSerialized]
        private List<EventFiltrUpdatedHandler> AfterFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
        [NonSerialized]
        private List<PropertyChangedEventHandler> PropertyChangedHandlers = new List<PropertyChangedEventHandler>();
        private bool _emptyFilter;
        private string _name;
        /// <summary>
        /// Instance identity. A new value is generated on construction, by Clone and by Create;
        /// only the GUID setter can carry one over.
        /// </summary>
        private Guid Guid = Guid.NewGuid();
        /// <summary>
        /// Default category text; the FilterType setter replaces it with a localized one.
        /// </summary>
        private string _category = "Локальные фильтры";
        private string _description;
        private FilterType _filterType;
        private bool _checked;
        private bool _useCustomSources;
        private bool _alwaysIncludeCurrentObject = true;
        private bool _alwaysIncludeCurrentSubObjects = true;
        /// <summary>
        /// Resolved tree objects. The Sources and FullObjectSources getters rebuild them on demand
        /// from _sourceList and _fullObjectSourceIds, and binary serialization skips them.
        /// </summary>
        [NonSerialized]
        private List<ITreeObjectHlp> _customSources;
        [NonSerialized]
        private List<ITreeObjectHlp> _sources;
        [NonSerialized]
        private List<ITreeObjectHlp> _fullObjectSources;
        /// <summary>
        /// Guard for the Sources setter: while it pushes IDs into SourceList, UpdateSourceList must
        /// not resolve those IDs back into objects and overwrite _sources.
        /// </summary>
        private bool internalSourceUpdate;
        private bool _allProject;
        private Color _foreColor;
        private Color _backColor;

        /// <summary>
        /// Starts with the localized default name. Create keeps this name, while Clone overwrites
        /// _name with the source filter's name.
        /// </summary>
        public EventFilterData()
        {
            this.Name = SelbeLiaLocalization.EventFilter;
        }

        /// <summary>
        /// Получает COM фильтр, если надо создает кэш.
        /// </summary>
        /// <returns><see cref="EVENT_FILTER"/></returns>
        public EVENT_FILTER GetCachedComFilter()
        {
            // Кэш отключен
            if (_comFilter == null)
            {
                // Without a cache, each call builds a new structure with its own unmanaged arrays,
                // so the caller owns it and must hand it back to DisposeComFilter.
                return this.ToCom();
            }
            // A cached structure is shared: the Update methods keep it current and Dispose
            // releases it, so callers must not dispose it themselves.
            return _comFilter;
        }

        /// <summary>
        /// Освобождает COM фильтр, учитывая кэширование.
        /// </summary>
        public void DisposeComFilter(EVENT_FILTER filter)
        {
            // Disposes only when no cache exists, that is, when the structure came fresh from
            // ToCom; a cached one lives until Dispose.
            if (_comFilter == null)
            {
                filter?.Dispose();
            }
        }

        /// <summary>
        /// Кэширует com фильтр. Если кэш уже существует, ничего не делает.
        /// </summary>
        public void CacheComFilter()
        {
            // Кэш отключен
        }

        /// <summary>
        /// Создать копию фильтра, при cloneSources = false без источников
        /// </summary>
        public EventFilterData Clone(bool cloneSources = true)
        {
            // Scalar settings are copied field by field. _fieldMask is read through the FieldMask
            // getter, so its effSourceType bit already matches the copied source-type mask. The
            // clone gets a fresh Guid and its own empty handler lists, so subscribers of this
            // filter hear nothing about changes to the copy.
            EventFilterData result = new EventFilterData
            {
                _alwaysIncludeCurrentObject = this._alwaysIncludeCurrentObject,
                _alwaysIncludeCurrentSubObjects = this._alwaysIncludeCurrentSubObjects,
                _allProject = this._allProject,
                _useCustomSources = this._useCustomSources,
                _backColor = this._backColor,
                _category = this._category,
                _channelMask = this._channelMask,
                _checked = _checked,
                _childObjects = this._childObjects,
                _description = _description,
                _emptyFilter = this._emptyFilter,
                _endTime = this._endTime,
                _eventSourceTypeMask = this._eventSourceTypeMask,
                _fieldMask = FieldMask,
                _filterType = this._filterType,
                _foreColor = this._foreColor,
                _highSeverity = this._highSeverity,
                _lowSeverity = this._lowSeverity,
                _name = this._name,
                _onlyActual = this._onlyActual,
                _onlyNotAcked = this._onlyNotAcked,
                _onlyActualOrNotAcked = this._onlyActualOrNotAcked,
                _onlyObjectComp = this._onlyObjectComp,
                _startTime = _startTime,
                Guid = Guid.NewGuid(),
                ObjectStateId = ObjectStateId,
                EventReadMethod = EventReadMethod,
            };
            // Array.Clone gives a new array holding the same elements, so replacing an element in
            // the clone's array leaves this filter's array as it was.
            if (this._eventCategories != null)
            {
                result._eventCategories = (uint[])_eventCategories.Clone();
            }
            if (this._eventIDs != null)
            {
                result._eventIDs = (EventID[])_eventIDs.Clone();
            }
            if (_qualities != null)
            {
                result._qualities = (uint[])this._qualities.Clone();
            }
            // Each source collection becomes a new list with the same elements, so adding or
            // removing in the clone leaves this filter's lists unchanged, while the tree objects
            // themselves are shared.
            if (cloneSources)
            {
                result._sourceList = new List<string>();
                if (_sourceList != null)
                    result._sourceList.AddRange(_sourceList.ToArray());
                result._sources = new List<ITreeObjectHlp>();
                if (this._sources != null)
                    result._sources.AddRange(_sources.ToArray());
                result._fullObjectSourceIds = new List<uint>();
                if (this._fullObjectSourceIds != null)
                    result._fullObjectSourceIds.AddRange(_fullObjectSourceIds);
                result._fullObjectSources = new List<ITreeObjectHlp>();
                if (this._fullObjectSources != null)
                    result._fullObjectSources.AddRange(_fullObjectSources);
                result._customSources = new List<ITreeObjectHlp>();
                if (CustomSources != null)
                    result._customSources.AddRange(CustomSources.ToArray());
            }
            else
            {
                // Without sources the copy has no source lists, so the effSource bit is cleared to
                // match; e.g. effSource|effSeverity becomes effSeverity.
                result._fieldMask &= ~EEventFilterField.effSource;
            }
            return result;
        }

        /// <summary>
        /// Возвращает локальный фильтр с параметрами из <paramref name="f"/>
        /// </summary>
        public static EventFilterData Create(EVENT_FILTER f)
        {
            // The initializer assigns through the setters in written order, so StartTime,
            // EventCategories and the others set their bits first, then FieldMask replaces the
            // whole mask with dwFieldMask. SourceList and FullObjectSourceIds come after that;
            // their setters see empty lists and clear effSource. Each uint count is cast to int
            // before a helper reads that many elements from the pointer.
            EventFilterData result = new EventFilterData
            {
                ChildObjects = f.bChildObjects != 0,
                StartTime = Conversions.GetNullableDateTimeFrom(f.ftStartTime),
                EndTime = Conversions.GetNullableDateTimeFrom(f.ftEndTime),
                EventCategories = MarshalPtrToUIntArray((int)f.dwNumCategories, f.pdwEventCategories),
                EventSourceTypeMask = (SelbeLiaEventTypeMask)f.dwEventSourceTypeMask,
                LowSeverity = f.dwLowSeverity,
                HighSeverity = f.dwHighSeverity,
                EventIDs = COM.MarshalPtrToStructArray<EventID>((int)f.dwNumIDs, f.peventIDs),
                ChannelMask = f.dwChannelMask,
                Qualities = MarshalPtrToUIntArray((int)f.dwNumQualities, f.pdwQualities),
                OnlyActual = f.bOnlyActual != 0,
                OnlyNotAcked = f.bOnlyNotAcked != 0,
                OnlyActualOrNotAcked = f.bOnlyActualOrNotAcked != 0,
                FieldMask = (EEventFilterField)f.dwFieldMask,
                Guid = Guid.NewGuid(),
                SourceList = new List<string>(),
                FullObjectSourceIds = new List<uint>(),
                ObjectStateId = f.nObjectStateId
            };
            // The strings and IDs are appended to the lists in place, past the setters, so no
            // update events fire and the mask is not recomputed.
            result.SourceList.AddRange(MarshalPtrToLpwstrArray((int)f.dwNumSources, f.pszSourceList));
            result.FullObjectSourceIds.AddRange(MarshalPtrToUIntArray((int)f.dwNumFullObjectSources, f.pdwFullObjectSourceIds));

            return result;
        }

        /// <summary>
        /// Reads a native array of length pointers, each pointing to a null-terminated UTF-16
        /// string. The pointer size is 4 or 8 bytes depending on the process, so on 64-bit the
        /// entry at i = 2 is read at offset 16. A length of 0 returns an empty array without
        /// reading intPtr.
        /// </summary>
        private static string[] MarshalPtrToLpwstrArray(int length, IntPtr intPtr)
        {
            string[] result = new string[length];
            int ptrSize = Marshal.SizeOf(typeof(IntPtr));

            for (int i = 0; i < length; i++)
            {
                IntPtr item = Marshal.ReadIntPtr(intPtr, i * ptrSize);
                result[i] = Marshal.PtrToStringUni(item);
            }

            return result;
        }

        /// <summary>
        /// Reads length 32-bit values at 4-byte steps. ReadInt32 returns a signed value and the
        /// cast to uint keeps the bits, so a value read as -1 is returned as 4294967295.
        /// </summary>
        private static uint[] MarshalPtrToUIntArray(int length, IntPtr intPtr)
        {
            uint[] result = new uint[length];
            int uintSize = Marshal.SizeOf(typeof(uint));

            for (int i = 0; i < length; i++)
            {
                result[i] = (uint)Marshal.ReadInt32(intPtr, i * uintSize);
            }

            return result;
        }

        /// <summary>
        /// Формирует структуру для передачи по COM
        /// </summary>
        /// <returns></returns>
        public EVENT_FILTER ToCom()
        {
            // dwFieldMask is read through FieldMask, so effSourceType matches the source-type mask
            // at this moment. An end time equal to DateTime.MaxValue is replaced by
            // DBConverter.SqlMaxTime before conversion; any other end time, including null, goes
            // straight to Conversions. The arrays below are CoTaskMem blocks referenced only from
            // the returned structure.
            EVENT_FILTER result = new EVENT_FILTER
            {
                dwFieldMask = (uint)FieldMask,
                bChildObjects = _childObjects ? 1 : 0,
                ftStartTime = Conversions.DateTimeUtcToFILETIME(this._startTime),
                ftEndTime = this._endTime == DateTime.MaxValue ? Conversions.DateTimeUtcToFILETIME(DBConverter.SqlMaxTime) : Conversions.DateTimeUtcToFILETIME(this._endTime),
                dwEventSourceTypeMask = (uint)this._eventSourceTypeMask,
                dwLowSeverity = this._lowSeverity,
                dwHighSeverity = this._highSeverity,
                dwChannelMask = this._channelMask,
                bOnlyActual = _onlyActual ? 1 : 0,
                bOnlyNotAcked = _onlyNotAcked ? 1 : 0,
                bOnlyActualOrNotAcked = _onlyActualOrNotAcked ? 1 : 0,
                nObjectStateId = ObjectStateId,
            };
            // A null array leaves both count and pointer at their defaults. An empty array still
            // allocates a zero-length block and sends a count of 0.
            if (this._eventCategories != null)
            {
                result.dwNumCategories = (uint)_eventCategories.Length;
                result.pdwEventCategories = MarshalUIntArrayToPtr(_eventCategories);
            }
            if (this._eventIDs != null)
            {
                result.dwNumIDs = (uint)_eventIDs.Length;
                result.peventIDs = COM.MarshalStructArrayToPtr(_eventIDs);
            }

            if (this._qualities != null)
            {
                result.dwNumQualities = (uint)this._qualities.Length;
                result.pdwQualities = MarshalUIntArrayToPtr(_qualities);
            }

            // Resolved objects win over the string list: when _sources exists, its IDs go out in
            // pdwSourceIds and pszSourceList stays unset.
            if (_sources != null)
            {
                result.pdwSourceIds = MarshalUIntArrayToPtr(_sources.Select(item => (uint)item.ID).ToArray());
                result.dwNumSources = (uint)_sources.Count;
            }
            else if (_sourceList != null)
            {
                // The string list goes out as numeric IDs only if every entry has the "#" form.
                // Example: ["#12", "#40"] gives pdwSourceIds [12, 40]; ["#12", "abc"] reaches the
                // else branch on the second entry, drops the ID list and sends both strings
                // through pszSourceList. Either way dwNumSources is the string count.
                List<uint> sourceIdList = new List<uint>(_sourceList.Count);
                foreach(var item in _sourceList)
                {
                    if (item.StartsWith("#"))
                    {
                        // An entry such as "#x" makes uint.Parse throw FormatException, which
                        // propagates out of ToCom.
                        sourceIdList.Add(uint.Parse(item.Substring(1)));
                    }
                    else
                    {
                        sourceIdList = null;
                        break;
                    }
                }
                result.dwNumSources = (uint)_sourceList.Count;
                if (sourceIdList != null)
                    result.pdwSourceIds = MarshalUIntArrayToPtr(sourceIdList.ToArray());
                else
                    result.pszSourceList = MarshalLpwstrArrayToPtr(_sourceList.ToArray());
            }
            // For full-object sources the order is reversed: the stored ID list is used if
            // present, and resolved objects only when that list is null.
            if (_fullObjectSourceIds != null)
            {
                result.pdwFullObjectSourceIds = MarshalUIntArrayToPtr(_fullObjectSourceIds.ToArray());
                result.dwNumFullObjectSources = (uint)_fullObjectSourceIds.Count;
            }
            else if (_fullObjectSources != null)
            {
                result.pdwFullObjectSourceIds = MarshalUIntArrayToPtr(_fullObjectSources.Select((obj) => (uint)obj.ID).ToArray());
                result.dwNumFullObjectSources = (uint)_fullObjectSources.Count;
            }
            return result;

        }

        /// <summary>
        /// Allocates length * 4 bytes of CoTaskMem and writes each value at offset i * 4; for [7,
        /// 9, 11] that is 12 bytes with 9 at offset 4. The uint-to-int cast keeps the bits, and the
        /// caller owns the returned block.
        /// </summary>
        private static IntPtr MarshalUIntArrayToPtr(uint[] array)
        {
            int length = array.Length;
            int uintSize = Marshal.SizeOf(typeof(uint));

            IntPtr ptrReturn = Marshal.AllocCoTaskMem(length * uintSize);
            for (int i = 0; i < length; i++)
            {
                Marshal.WriteInt32(ptrReturn, i * uintSize, (int)array[i]);
            }
            return ptrReturn;
        }

        /// <summary>
        /// Builds a CoTaskMem table of pointers, each to its own CoTaskMem UTF-16 copy of a string,
        /// so n strings take n + 1 allocations, all owned by the caller. A null entry is stored as
        /// a null pointer.
        /// </summary>
        private static IntPtr MarshalLpwstrArrayToPtr(string[] array)
        {
            int length = array.Length;
            int ptrSize = Marshal.SizeOf(typeof(IntPtr));

            IntPtr ptrReturn = Marshal.AllocCoTaskMem(length * ptrSize);
            for (int i = 0; i < length; i++)
            {
                IntPtr lpwstr = Marshal.StringToCoTaskMemUni(array[i]);
                Marshal.WriteIntPtr(ptrReturn, i * ptrSize, lpwstr);
            }

            return ptrReturn;
        }


        /// <summary>
        ///  Метод обновляет часть фильтра и вызывает эвенты для конкретной части
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Part">Часть фильтра</param>
        /// <param name="oldValue">Старое значение</param>
        /// <param name="newValue">Новое значение</param>
        /// <param name="Method">Делегат для устанвки нового значение и Cached com фильтра</param>
        private void UpdateFilterPart<T>(string Part, T oldValue, T newValue, FilterMethod<T> Method)
        {

            // All before and after handlers share this one args object. A Break set by any before
            // handler stops the change: the value is not applied, and neither the after handlers
            // nor PropertyChanged fire.
            EventFilterArgs args = new EventFilterArgs(this, Part, oldValue, newValue);
            OnBeforeEventFilterUpdated(args);
            if (args.Break)
                return;

            // The Update method may assign FieldMask itself, which runs its own nested
            // before/after/PropertyChanged sequence for "FieldMask" before this part's after
            // handlers run.
            Method(newValue);

            OnAfterEventFilterUpdated(args);
            NotifyPropertyChanged(Part);
        }

        /// <summary>
        /// Applies an accepted value to the field and to any cached COM structure.
        /// </summary>
        private delegate void FilterMethod<T>(T newValue);


        [DisplayName("Маска фильтров")]
        [Description("Включение/выключение отдельных фильтров")]
        [Category("Фильтр")]
        public EEventFilterField FieldMask
        {
            get
            {
                // Runs on every read, so the effSourceType bit can never differ from the mask: a
                // source-type mask of 0 clears it even if the setter put it there. This write
                // raises no events.
                if (this._eventSourceTypeMask != 0)
                {
                    _fieldMask |= EEventFilterField.effSourceType;
                }
                else
                {
                    _fieldMask &= ~EEventFilterField.effSourceType;
                }
                return _fieldMask;
            }
            set
            {
                // Runs its own before/after pair instead of going through UpdateFilterPart;
                // assigning the current value raises nothing.
                if (_fieldMask != value)
                {
                    EventFilterArgs args = new EventFilterArgs(this, "FieldMask", _fieldMask, value);
                    OnBeforeEventFilterUpdated(args);
                    if (args.Break)
                        return;

                    this._fieldMask = value;
                    if (_comFilter != null)
                        _comFilter.dwFieldMask = (uint)value;

                    OnAfterEventFilterUpdated(args);
                    NotifyPropertyChanged("FieldMask");
                }
            }
        }
        [DisplayName("Дочерние объекты")]
        [Description("Включать в фильтр сообщения дочерних объектов")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool ChildObjects
        {
            get
            {
                return this._childObjects;
            }
            set
            {
                if (_childObjects != value)
                {
                    UpdateFilterPart(ChildObjectsPartName, _childObjects, value, UpdateChildObjects);
                }
            }
        }
        /// <summary>
        /// COM booleans are ints: true is written as 1, false as 0.
        /// </summary>
        private void UpdateChildObjects(bool value)
        {
            _childObjects = value;
            if (_comFilter != null)
                this._comFilter.bChildObjects = value ? 1 : 0;
        }

        [DisplayName("Только актуальные")]
        [Description("Фильтр только актуальных сообщений")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool OnlyActual
        {
            get
            {
                return this._onlyActual;
            }
            set
            {
                if (_onlyActual != value)
                {
                    UpdateFilterPart(nameof(OnlyActual), _onlyActual, value, UpdateOnlyActual);
                }
            }
        }
        private void UpdateOnlyActual(bool value)
        {
            _onlyActual = value;
            if (_comFilter != null)
                this._comFilter.bOnlyActual = _onlyActual ? 1 : 0;
        }

        [DisplayName("Только неквитированные")]
        [Description("Фильтр только неквитированных сообщений")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool OnlyNotAcked
        {
            get
            {
                return this._onlyNotAcked;
            }
            set
            {
                if (_onlyNotAcked != value)
                {
                    UpdateFilterPart(nameof(OnlyNotAcked), _onlyNotAcked, value, UpdateOnlyNotAcked);
                }
            }
        }
        private void UpdateOnlyNotAcked(bool value)
        {
            _onlyNotAcked = value;
            if (_comFilter != null)
                this._comFilter.bOnlyNotAcked = _onlyNotAcked ? 1 : 0;
        }

        [DisplayName("Только активные или неквитированные")]
        [Description("Фильтр только активных или неквитированных сообщений")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool OnlyActualOrNotAcked
        {
            get
            {
                return this._onlyActualOrNotAcked;
            }
            set
            {
                if (_onlyActualOrNotAcked != value)
                {
                    UpdateFilterPart(nameof(OnlyActualOrNotAcked), _onlyActualOrNotAcked, value, UpdateOnlyActualOrNotAcked);
                }
                
            }
        }
        private void UpdateOnlyActualOrNotAcked(bool value)
        {
            _onlyActualOrNotAcked = value;
            if (_comFilter != null)
                this._comFilter.bOnlyActualOrNotAcked = _onlyActualOrNotAcked ? 1 : 0;
        }

        [DisplayName("Только компьютер объекта")]
        [Description("Фильтр только компьютера объекта, подобъекты других компьютеров не включаются в фильтр")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool OnlyObjectComp
        {
            get
            {
                return this._onlyObjectComp;
            }
            set
            {
                if (_onlyObjectComp != value)
                {
                    UpdateFilterPart(nameof(OnlyObjectComp), _onlyObjectComp, value, UpdateOnlyObjectComp);
                }
            }
        }
        /// <summary>
        /// Stored only here; neither ToCom nor the cached structure carries this flag.
        /// </summary>
        private void UpdateOnlyObjectComp(bool value)
        {
            _onlyObjectComp = value;
        }

        [DisplayName("Начало периода")]
        [Description("Фильтр по началу периода")]
        [Category("Фильтр")]
        public DateTime? StartTime
        {
            get
            {
                return this._startTime;
            }
            set
            {
                if (_startTime != value)
                {
                    UpdateFilterPart(nameof(StartTime), _startTime, value, UpdateStartTime);
                }
            }
        }
        /// <summary>
        /// A non-null time sets effStartTime and null clears it. The FieldMask assignments go
        /// through its setter, so they run a nested "FieldMask" update whose before handlers can
        /// cancel the bit change after the time itself has been stored.
        /// </summary>
        private void UpdateStartTime(DateTime? value)
        {
            _startTime = value;
            if (_comFilter != null)
                this._comFilter.ftStartTime = Conversions.DateTimeUtcToFILETIME(value);

            if (value != null)
                FieldMask |= EEventFilterField.effStartTime;
            else
                FieldMask &= ~EEventFilterField.effStartTime;
        }

        [DisplayName("Конец периода")]
        [Description("Фильтр по концу периода")]
        [Category("Фильтр")]
        public DateTime? EndTime
        {
            get
            {
                return this._endTime;
            }
            set
            {
                if (_endTime != value)
                {
                    UpdateFilterPart(nameof(EndTime), _endTime, value, UpdateEndTime);
                }
            }
        }

        /// <summary>
        /// Same rule as UpdateStartTime, with effEndTime.
        /// </summary>
        private void UpdateEndTime(DateTime? value)
        {
            _endTime = value;
            if (_comFilter != null)
                this._comFilter.ftEndTime = Conversions.DateTimeUtcToFILETIME(value);

            if (value != null)
                FieldMask |= EEventFilterField.effEndTime;
            else
                FieldMask &= ~EEventFilterField.effEndTime;
        }

        [DisplayName("Категории")]
        [Description("Фильтр по категориям сообщений")]
        [Category("Фильтр")]
        [TypeConverter(typeof(CategoriesTypeConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public uint[] EventCategories
        {
            // Never returns null: a missing array is replaced by an empty one and stored, so
            // reading the property also initializes the field.
            get { return this._eventCategories ?? (this._eventCategories = new uint[0]); }
            set
            {
                // Compares references, so a new array with equal contents still counts as a
                // change, while editing the current array in place raises nothing.
                if (_eventCategories != value)
                {
                    UpdateFilterPart(nameof(EventCategories), _eventCategories, value, UpdateEventCategories);
                }
            }
        }
        private void UpdateEventCategories(uint[] value)
        {
            _eventCategories = value;
            if (_comFilter != null)
            {
                _comFilter.DisposeCategories();
                this._comFilter.dwNumCategories = (uint)(value.Length);
                this._comFilter.pdwEventCategories = MarshalUIntArrayToPtr(value);
            }

            // An empty array, as ResetCategoryFilter passes, clears effCategory; any element sets
            // it.
            if (value.Length != 0)
                FieldMask |= EEventFilterField.effCategory;
            else
                FieldMask &= ~EEventFilterField.effCategory;
        }

        [DisplayName("Типы источников")]
        [Description("Фильтр по типу источников сообщений")]
        [Category("Фильтр")]
        [XmlIgnore]
        public SelbeLiaEventTypeMask EventSourceTypeMask
        {
            get
            {
                return this._eventSourceTypeMask;
            }
            set
            {
                if (_eventSourceTypeMask != value)
                {
                    UpdateFilterPart(nameof(EventSourceTypeMask), _eventSourceTypeMask, value, UpdateEventSourceTypeMask);
                }
            }
        }
        /// <summary>
        /// Кастомное свойство для сериализации фильтра
        /// </summary>
        public SelbeLiaEventTypeMask EventSourceTypeMaskXml
        {
            // XML serialization reaches the source-type mask only through this wrapper, because
            // EventSourceTypeMask is marked XmlIgnore; on load its setter runs the full update
            // sequence.
            get
            {
                return this.EventSourceTypeMask;
            }
            set
            {
                this.EventSourceTypeMask = value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged for FieldMask because the FieldMask getter derives effSourceType
        /// from this mask, so the visible mask changes without its setter running.
        /// </summary>
        private void UpdateEventSourceTypeMask(SelbeLiaEventTypeMask value)
        {
            _eventSourceTypeMask = value;
            if (_comFilter != null)
                this._comFilter.dwEventSourceTypeMask = (uint)value;
            NotifyPropertyChanged(nameof(FieldMask));
        }

        [DisplayName("ID источников")]
        [Description("Фильтр по источникам сообщений")]
        [Category("Фильтр")]
        public List<string> SourceList
        {
            // Callers may add to the returned list directly, which bypasses UpdateSourceList and
            // its events.
            get { return this._sourceList ?? (this._sourceList = new List<string>()); }
            set
            {
                if (_sourceList != value)
                {
                    UpdateFilterPart(nameof(SourceList), _sourceList, value, UpdateSourceList);
                }
            }
        }

        /// <summary>
        /// Appends the item and its whole subtree to the current list in place, so no update events
        /// fire and the source bit is not recomputed here.
        /// </summary>
        public void AddItemToSourceList(ITreeItemHlp item)
        {
            FillSources(item, SourceList);
        }

        /// <summary>
        /// Walks depth-first with each parent before its children: item 3 holding item 5 (which
        /// holds object 8) and then object 6 yields "#3", "#5", "#8", "#6". Only ITreeItemHlp nodes
        /// are descended into; other objects are leaves.
        /// </summary>
        private static void FillSources(ITreeItemHlp item, List<string> sources)
        {
            sources.Add("#" + item.ID);
            foreach (ITreeObjectHlp obj in item.Childs)
            {
                if (obj is ITreeItemHlp)
                    FillSources((ITreeItemHlp)obj, sources);
                else
                    sources.Add("#" + obj.ID);
            }
        }

        private void UpdateSourceList(List<string> value)
        {
            // Stores the list, then rebuilds _sources from it unless the call comes from the
            // Sources setter.
            _sourceList = value;

            if (!internalSourceUpdate)
            {
                internalSourceUpdate = true;
                List<ITreeObjectHlp> objs = new List<ITreeObjectHlp>();
                foreach (string id in value)
                {
                    // Each entry must be "#" plus an integer. The first character is dropped
                    // without being checked, and a non-numeric remainder throws from int.Parse,
                    // outside the try.
                    int objId = int.Parse(id.Substring(1));
                    try
                    {
                        // Lookups that throw are skipped, so _sources can be shorter than the
                        // string list; the Sources getter then sees the count mismatch and
                        // resolves again.
                        objs.Add(SelbeLiaHlp.Instance.CurrentProject.ItemByID(objId));
                    }
                    catch
                    {
                        // Удалили - то что хотели
                    }
                }
                _sources = objs;
                internalSourceUpdate = false;
            }
            // With no plain sources, no full-object sources and no custom sources,
            // AlwaysIncludeCurrentObject is forced back on through its setter.
            if (_sourceList.Count == 0 && FullObjectSources.Count == 0 && !_useCustomSources)
            {
                AlwaysIncludeCurrentObject = true;
            }
            if (_comFilter != null)
            {
                _comFilter.DisposeSources();
                this._comFilter.dwNumSources = (uint)(value.Count);
                this._comFilter.pszSourceList = MarshalLpwstrArrayToPtr(value.ToArray());
            }

            // Runs last so the source bit reflects the list just stored.
            UpdateSourceFieldMask();
        }

        private void UpdateSourceFieldMask()
        {
            // effSource is set only when AllProject is off and at least one plain or full-object
            // source ID exists; with AllProject on it is always cleared, whatever the lists hold.
            if (!AllProject && ((_sourceList != null && _sourceList.Count > 0) || (_fullObjectSourceIds != null && _fullObjectSourceIds.Count > 0)))
                FieldMask |= EEventFilterField.effSource;
            else
                FieldMask &= ~EEventFilterField.effSource;
        }

        [Category("Фильтр")]
        [Description("Фильтр по источникам сообщений со всеми подэлементами")]
        [DisplayName("ID источников со всеми подэлементами")]
        public List<uint> FullObjectSourceIds
        {
            // Never returns null: a missing list is created empty and stored.
            get { return this._fullObjectSourceIds ?? (this._fullObjectSourceIds = new List<uint>()); }
            set
            {
                if (_fullObjectSourceIds != value)
                {
                    UpdateFilterPart(nameof(FullObjectSourceIds), _fullObjectSourceIds, value, UpdateFullObjectSourceIds);
                }
            }
        }

        private void UpdateFullObjectSourceIds(List<uint> value)
        {
            _fullObjectSourceIds = value;
            if (_comFilter != null)
            {
                _comFilter.DisposeFullObjectSourceIds();
                this._comFilter.dwNumFullObjectSources = (uint)(_fullObjectSourceIds.Count);
                this._comFilter.pdwFullObjectSourceIds = EventFilterData.MarshalUIntArrayToPtr(_fullObjectSourceIds.ToArray());
            }
            // Keeps effSource in step with the new ID list.
            UpdateSourceFieldMask();
        }

        [DisplayName("Начальный приоритет")]
        [Description("Фильтр сообщений начиная с указанного приоритета")]
        [Category("Фильтр")]
        [TypeConverter(typeof(SeverityTypeConverter))]
        [Editor(typeof(SeverityUIEditor), typeof(UITypeEditor))]
        public uint LowSeverity
        {
            get
            {
                return this._lowSeverity;
            }
            set
            {
                if (_lowSeverity != value)
                {
                    UpdateFilterPart(nameof(LowSeverity), _lowSeverity, value, UpdateLowSeverity);
                }
            }
        }

        private void UpdateLowSeverity(uint value)
        {
            _lowSeverity = value;
            if (_comFilter != null)
                this._comFilter.dwLowSeverity = value;

            // The bit depends on both bounds: low 0 with high 1000 clears effSeverity, and any
            // other pair sets it. Example: LowSeverity 200 with HighSeverity 1000 sets it, and
            // setting LowSeverity back to 0 clears it again.
            if (LowSeverity != 0 || HighSeverity != 1000)
                FieldMask |= EEventFilterField.effSeverity;
            else
                FieldMask &= ~EEventFilterField.effSeverity;
        }

        [DisplayName("Конечный приоритет")]
        [Description("Фильтр сообщений до указанного приоритета")]
        [Category("Фильтр")]
        [TypeConverter(typeof(SeverityTypeConverter))]
        [Editor(typeof(SeverityUIEditor), typeof(UITypeEditor))]
        public uint HighSeverity
        {
            get
            {
                return this._highSeverity;
            }
            set
            {
                if (_highSeverity != value)
                {
                    UpdateFilterPart(nameof(HighSeverity), _highSeverity, value, UpdateHighSeverity);
                }
            }
        }
        private void UpdateHighSeverity(uint value)
        {
            _highSeverity = value;
            if (_comFilter != null)
                this._comFilter.dwHighSeverity = this._highSeverity;

            // Same rule as UpdateLowSeverity, read through the properties so both bounds are
            // current.
            if (LowSeverity != 0 || HighSeverity != 1000)
                FieldMask |= EEventFilterField.effSeverity;
            else
                FieldMask &= ~EEventFilterField.effSeverity;
        }

        [DisplayName("ID собщений")]
        [Description("Фильтр по идентификаторам сообщений")]
        [Category("Фильтр")]
        [Browsable(false)]
        public EventID[] EventIDs
        {
            // Never returns null: a missing array becomes an empty one and is stored.
            get { return this._eventIDs ?? (this._eventIDs = new EventID[0]); }
            set
            {
                if (_eventIDs != value)
                {
                    UpdateFilterPart(nameof(EventIDs), _eventIDs, value, UpdateEventIDs);
                }
            }
        }

        /// <summary>
        /// Устанавливает фильтр на сообщения с указанными ID
        /// </summary>
        /// <param name="value"></param>
        public void SetFilterByEventIDs(EventID[] value)
        {
            // Unlike the EventIDs setter, this raises no events and sets effEventID even for an
            // empty array. FieldMask is read back through its getter, so effSourceType is also
            // synced before the cached structure is updated.
            _eventIDs = value;
            if (_comFilter != null)
            {
                _comFilter.DisposeEventIds();
                _comFilter.dwNumIDs = (uint)(value.Length);
                _comFilter.peventIDs = COM.MarshalStructArrayToPtr(this._eventIDs);
            }

            _fieldMask |= EEventFilterField.effEventID;
            if (_comFilter != null)
            {
                _comFilter.dwFieldMask = (uint)(this.FieldMask);
            }
        }

        /// <summary>
        /// Устанавливает параметры фильтра на сообщения только из указанного периода времени
        /// </summary>
        /// <param name="start">Начало периода</param>
        /// <param name="end">Конец перюиода</param>
        public void SetFilterByStartEnd(DateTime? start, DateTime? end)
        {
            // Stores both bounds without events. Each bit is computed from the FieldMask getter,
            // so effSourceType is refreshed as a side effect; a null start clears effStartTime and
            // a null end clears effEndTime, each on its own.
            this._startTime = start;
            if (_comFilter != null)
                this._comFilter.ftStartTime = Conversions.DateTimeUtcToFILETIME(_startTime);

            this._endTime = end;
            if (_comFilter != null)
                this._comFilter.ftEndTime = Conversions.DateTimeUtcToFILETIME(_endTime);

            if (start != null)
                this._fieldMask = FieldMask | EEventFilterField.effStartTime;
            else
                this._fieldMask = FieldMask & ~EEventFilterField.effStartTime;
            if (end != null)
                this._fieldMask = FieldMask | EEventFilterField.effEndTime;
            else
                this._fieldMask = FieldMask & ~EEventFilterField.effEndTime;

            if (_comFilter != null)
            {
                _comFilter.dwFieldMask = (uint)(this.FieldMask);
            }
        }

        /// <summary>
        /// Сбрасывает все параметры фильтра на сообщения т.е они не будут применяться
        /// </summary>
        public void ResetAllFilters()
        {
            // Only the mask and two flags are reset; stored values such as severities or sources
            // stay, and no events fire. The FieldMask getter re-derives effSourceType, so a
            // nonzero source-type mask puts that bit back on the next read.
            this._fieldMask = EEventFilterField.None;
            this._onlyActual = false;
            this._onlyNotAcked = false;
        }

        private void UpdateEventIDs(EventID[] value)
        {
            _eventIDs = value;
            if (_comFilter != null)
            {
                _comFilter.DisposeEventIds();
                this._comFilter.dwNumIDs = (uint)(value.Length);
                this._comFilter.peventIDs = COM.MarshalStructArrayToPtr(this._eventIDs);
            }

            // An empty array clears effEventID; any element sets it.
            if (value.Length != 0)
                FieldMask |= EEventFilterField.effEventID;
            else
                FieldMask &= ~EEventFilterField.effEventID;
        }

        [DisplayName("Качество")]
        [Description("Фильтр сообщений по качеству")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedEnumConverter<OpcQualityBits>))]
        [Editor(typeof(QualitiesUIEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public uint[] Qualities
        {
            // Never returns null: a missing array becomes an empty one and is stored.
            get { return this._qualities ?? (this._qualities = new uint[0]); }
            set
            {
                if (_qualities != value)
                {
                    UpdateFilterPart(nameof(Qualities), _qualities, value, UpdateQualities);
                }
            }
        }

        private void UpdateQualities(uint[] value)
        {
            _qualities = value;
            if (_comFilter != null)
            {
                _comFilter.DisposeQualities();
                this._comFilter.dwNumQualities = (uint)(value.Length);
                this._comFilter.pdwQualities = MarshalUIntArrayToPtr(value);
            }


            // An empty array clears effQuality; any element sets it.
            if (value.Length != 0)
                FieldMask |= EEventFilterField.effQuality;
            else
                FieldMask &= ~EEventFilterField.effQuality;
        }

        [DisplayName("Фильтр каналов")]
        [Description("Фильтр по каналам сообщений")]
        [Category("Фильтр")]
        public uint ChannelMask
        {
            get
            {
                return this._channelMask;
            }
            set
            {
                if (_channelMask != value)
                {
                    UpdateFilterPart(nameof(ChannelMask), _channelMask, value, UpdateChannelMask);
                }
            }
        }

        /// <summary>
        /// The channel mask has no FieldMask bit of its own; the description shows it only when
        /// nonzero.
        /// </summary>
        private void UpdateChannelMask(uint value)
        {
            _channelMask = value;
            if (_comFilter != null)
                this._comFilter.dwChannelMask = value;
        }

        [Browsable(false)]
        public bool EmptyFilter
        {
            // A plain flag with change notification only; it raises no before/after handlers and
            // nothing else in this class reads it.
            get { return _emptyFilter; }
            set
            {
                if (_emptyFilter != value)
                {
                    _emptyFilter = value;
                    NotifyPropertyChanged(nameof(EmptyFilter));
                }
            }
        }

        /// <summary>
        /// The source and every descendant are collected and assigned to Sources, replacing the
        /// plain source list rather than adding to it; FullObjectSources is not touched.
        /// </summary>
        public void AddFullObjectSources(ITreeObjectHlp source)
        {
            List<ITreeObjectHlp> objs = new List<ITreeObjectHlp>();
            InternalAddFullObjectSources(source, objs);
            Sources = objs;
        }

        /// <summary>
        /// Pre-order: each object is added before its children, recursing only through ITreeItemHlp
        /// nodes.
        /// </summary>
        private void InternalAddFullObjectSources(ITreeObjectHlp source, List<ITreeObjectHlp> list)
        {
            list.Add(source);
            if (source is ITreeItemHlp)
            {
                foreach(ITreeObjectHlp obj in ((ITreeItemHlp)source).Childs)
                {
                    InternalAddFullObjectSources(obj, list);
                }
            }
        }

        [DisplayName("Источники")]
        [Description("Фильтр по источникам сообщений")]
        [Category("Фильтр")]
        [XmlIgnore]
        public List<ITreeObjectHlp> Sources
        {
            get
            {
                // Rebuilt when missing or when its count differs from the string list. ItemsByID
                // is indexed in step with ids, so objs[i] belongs to ids[i].
                if (_sources == null || (_sourceList != null && _sourceList.Count != _sources.Count))
                {
                    _sources = new List<ITreeObjectHlp>();
                    if (_sourceList != null && _sourceList.Count != 0)
                    {
                        int[] ids = _sourceList.Select(s => int.Parse(s.Substring(1))).ToArray();
                        ITreeObjectHlp[] objs = SelbeLiaHlp.Instance.CurrentProject.ItemsByID(ids);
                        for (int i = 0; i < ids.Length; i++)
                        {
                            if (objs[i] != null)
                                _sources.Add(objs[i]);
                        }
                        // Unresolved entries are removed from the string list back to front so the
                        // earlier indices stay valid. Example: ["#5", "#9", "#7"] with 9 missing
                        // gives _sources [5, 7] and leaves the list as ["#5", "#7"]; this edit
                        // raises no events.
                        for (int i = ids.Length - 1; i >= 0; i--)
                        {
                            if (objs[i] == null)
                            {
                                _sourceList.RemoveAt(i);
                            }
                        }
                    }
                }
                return _sources;
            }
            set
            {
                // Compares references, so assigning the same list after editing it does nothing.
                if (_sources != value)
                {
                    _sources = value;
                    if (!internalSourceUpdate)
                    {
                        // The guard keeps UpdateSourceList, reached through SourceList below, from
                        // resolving these IDs back into objects and replacing the list just
                        // assigned.
                        internalSourceUpdate = true;
                        List<string> ids = new List<string>();
                        foreach (ITreeObjectHlp obj in value)
                        {
                            ids.Add("#" + obj.ID);
                        }
                        // Goes through the SourceList setter, so the update events, the
                        // AlwaysIncludeCurrentObject rule and the effSource recomputation all run.
                        // If a before handler cancels, _sources keeps the new objects while the
                        // string list keeps its old entries.
                        this.SourceList = ids;
                        if (_comFilter != null)
                        {
                            _comFilter.DisposeSourceIds();
                            List<uint> result = new List<uint>();
                            foreach (ITreeObjectHlp obj in _sources)
                            {
                                result.Add((uint)obj.ID);
                            }
                            // The cached structure receives the numeric IDs of the new objects in
                            // pdwSourceIds.
                            _comFilter.pdwSourceIds = EventFilterData.MarshalUIntArrayToPtr(result.ToArray());
                        }
                        internalSourceUpdate = false;
                    }
                }
            }
        }

        [Category("Фильтр")]
        [XmlIgnore]
        [Description("Фильтр по источникам сообщений со всеми подэлементами")]
        [DisplayName("Источники со всеми подэлементами")]
        public List<ITreeObjectHlp> FullObjectSources
        {
            get
            {
                // Rebuilt when missing or when counts differ. Each ID goes through SafeItemByID;
                // unresolved IDs are skipped but, unlike in Sources, stay in _fullObjectSourceIds.
                if (this._fullObjectSources == null || (_fullObjectSourceIds != null && _fullObjectSourceIds.Count != _fullObjectSources.Count))
                {
                    this._fullObjectSources = new List<ITreeObjectHlp>();
                    if (this._fullObjectSourceIds != null)
                    {
                        IProjectHlp project = SelbeLiaHlp.Instance.CurrentProject;
                        foreach (uint sourceId in _fullObjectSourceIds)
                        {
                            ITreeObjectHlp obj = project.SafeItemByID((int)sourceId);
                            if (obj != null)
                                this._fullObjectSources.Add(obj);
                        }
                    }
                }
                return this._fullObjectSources;
            }
            set
            {
                if (this._fullObjectSources != value)
                {
                    // Null is stored as an empty list. The object IDs then go through the
                    // FullObjectSourceIds setter, which runs the update events and recomputes
                    // effSource.
                    this._fullObjectSources = (value != null) ? value : new List<ITreeObjectHlp>();
                    List<uint> ids = new List<uint>();
                    foreach (ITreeObjectHlp obj in this._fullObjectSources)
                    {
                        ids.Add((uint)obj.ID);
                    }
                    this.FullObjectSourceIds = ids;
                }
            }
        }

        [Browsable(false)]
        public bool UseCustomSources
        {
            get { return this._useCustomSources; }
            set
            {
                if (this._useCustomSources != value)
                {
                    // Runs its own before/after pair. After storing, turning custom sources off
                    // with no other sources forces AlwaysIncludeCurrentObject back on.
                    EventFilterArgs args = new EventFilterArgs(this, "UseCustomSources", this._useCustomSources, value);
                    OnBeforeEventFilterUpdated(args);
                    if (args.Break)
                        return;

                    this._useCustomSources = value;
                    if (SourceList.Count == 0 && FullObjectSources.Count == 0 && !_useCustomSources)
                    {
                        AlwaysIncludeCurrentObject = true;
                    }

                    OnAfterEventFilterUpdated(args);
                    NotifyPropertyChanged("UseCustomSources");
                }
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public List<ITreeObjectHlp> CustomSources
        {
            // A plain list with change notification; ToCom does not send it, and only Clone copies
            // its contents.
            get { return this._customSources; }
            set
            {
                if (this._customSources != value)
                {
                    this._customSources = value;
                    NotifyPropertyChanged("CustomSources");
                }
            }
        }

        [DisplayName("Тип фильтра")]
        [Description("Тип фильтра")]
        [Category("Фильтр")]
        public FilterType FilterType
        {
            get { return this._filterType; }
            set
            {
                // No equality check: every assignment notifies and resets Category from the
                // localized text for the type, replacing any Category set by hand.
                this._filterType = value;
                NotifyPropertyChanged("FilterType");

                switch (FilterType)
                {
                    case FilterType.Локальный:
                        Category = SelbeLiaLocalization.LocalFilters;
                        break;
                    case FilterType.Глобальный:
                        Category = SelbeLiaLocalization.GlobalFilters;
                        break;
                    case FilterType.Измененный:
                        Category = SelbeLiaLocalization.ChangedFilters;
                        break;
                    default:
                        // Any type without its own case maps to the general filters text.
                        Category = SelbeLiaLocalization.Filters;
                        break;
                }
            }
        }

        [DisplayName("Показывать сообщения текущего объекта")]
        [Description("Всегда показывать сообщения текущего объекта")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool AlwaysIncludeCurrentObject
        {
            get
            {
                return this._alwaysIncludeCurrentObject;
            }
            set
            {
                if (_alwaysIncludeCurrentObject != value)
                {
                    // Turning this off while there are no sources or custom sources starts a
                    // System.Windows.Forms.Timer. After 100 ms it checks the same condition again
                    // and switches the flag back on. The timer stops and is disposed on its first
                    // tick. Adding a source before the tick leaves the flag off. Tick runs through
                    // the message loop of the creating thread.
                    if (value == false)
                    {
                        if (SourceList == null || SourceList.Count == 0)
                        {
                            if (FullObjectSources == null || FullObjectSources.Count == 0)
                            {
                                if (!UseCustomSources)
                                {
                                    Timer tim = new Timer
                                    {
                                        Interval = 100
                                    };
                                    // The handler captures tim so the first tick can stop and
                                    // dispose this same timer.
                                    tim.Tick += (a, b) =>
                                    {
                                        tim.Stop();
                                        tim.Dispose();
                                        if (SourceList == null || SourceList.Count == 0)
                                        {
                                            if (FullObjectSources == null || FullObjectSources.Count == 0)
                                            {
                                                if (!UseCustomSources)
                                                {
                                                    AlwaysIncludeCurrentObject = true;
                                                }
                                            }
                                        }
                                    };
                                    tim.Start();
                                }
                            }
                        }
                    }
                    // The timer is started before this update runs, so it also starts when a
                    // before handler cancels the change; its tick then finds the flag still on and
                    // changes nothing.
                    UpdateFilterPart(nameof(AlwaysIncludeCurrentObject), _alwaysIncludeCurrentObject, value, UpdateAlwaysIncludeCurrentObject);
                }
            }
        }
        /// <summary>
        /// Also raises PropertyChanged, so together with UpdateFilterPart's own notification this
        /// property is reported twice per change.
        /// </summary>
        private void UpdateAlwaysIncludeCurrentObject(bool value)
        {
            _alwaysIncludeCurrentObject = value;
            NotifyPropertyChanged("AlwaysIncludeCurrentObject");
        }

        [DisplayName("Показывать сообщения текущего объекта")]
        [Description("Всегда показывать сообщения текущего объекта")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool AllProject
        {
            get
            {
                return _allProject;
            }
            set
            {
                if (_allProject != value)
                {
                    UpdateFilterPart(nameof(AllProject), _allProject, value, UpdateAllProject);
                    // The effSource bit depends on AllProject, so it is recomputed after the
                    // update; if the update was cancelled, it is recomputed from the unchanged
                    // flag.
                    UpdateSourceFieldMask();
                }
            }
        }
        private void UpdateAllProject(bool value)
        {
            _allProject = value;
        }

        [DisplayName("Включать подобъекты текущего объекта")]
        [Description("Включать подобъекты текущего объекта в фильтр")]
        [Category("Фильтр")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool AlwaysIncludeCurrentSubObjects
        {
            get { return this._alwaysIncludeCurrentSubObjects; }
            set
            {
                if (_alwaysIncludeCurrentSubObjects != value)
                {
                    UpdateFilterPart(nameof(AlwaysIncludeCurrentSubObjects), _alwaysIncludeCurrentSubObjects, value, UpdateAlwaysIncludeCurrentSubObjects);
                }
            }
        }

        private void UpdateAlwaysIncludeCurrentSubObjects(bool value)
        {
            _alwaysIncludeCurrentSubObjects = value;
        }

        private static string IdToString(uint ID)
        {
            // Looks up the category with this ID under the project's system tree root and returns
            // its name, for the description text.
            var sysCategories = SelbeLiaHlp.Instance.CurrentProject.SystemTreeRootItem.GetCategory((int)ID);
            return sysCategories.Name;

        }

        public void ResetCategoryFilter()
        {
            // A new empty array is always a reference change, so the update events run and
            // effCategory is cleared.
            this.EventCategories = new uint[0];
        }

        public void ResetSourceTypeFilter()
        {
            // The outer args carry the current mask as both old and new value. The inner
            // EventSourceTypeMask assignment runs its own before/after pair with 0 as the new
            // value, so PropertyChanged for this property fires from both.
            EventFilterArgs args = new EventFilterArgs(this, nameof(EventSourceTypeMask), this._eventSourceTypeMask, EventSourceTypeMask);
            OnBeforeEventFilterUpdated(args);
            if (args.Break)
                return;

            this.EventSourceTypeMask = 0;
            
            OnAfterEventFilterUpdated(args);
            NotifyPropertyChanged(nameof(EventSourceTypeMask));
        }

        public void ResetSeverityFilter()
        {
            // 0 to 1000 is the unfiltered range, so once both setters have run effSeverity is
            // clear.
            this.LowSeverity = 0u;
            this.HighSeverity = 1000;
        }

        public void ResetSourceFilter()
        {
            // Each list is emptied in place past its setter, raising no events, so effSource is
            // recomputed explicitly at the end. The flag setters in between still run their own
            // updates.
            this.FullObjectSources.Clear();
            this.FullObjectSourceIds.Clear();
            this.SourceList.Clear();
            this.Sources.Clear();
            this.AlwaysIncludeCurrentObject = true;
            this.AlwaysIncludeCurrentSubObjects = true;
            this.AllProject = false;
            this.UseCustomSources = false;
            UpdateSourceFieldMask();
        }

        public void ResetFlagsFilter()
        {
            this.OnlyActual = false;
            this.OnlyActualOrNotAcked = false;
            this.OnlyNotAcked = false;
            // OnlyObjectComp defaults to true, so resetting restores true, unlike the other flags.
            this.OnlyObjectComp = true;
        }

        /// <summary>
        /// Builds a multi-line summary by reading through the properties, so the lazy getters
        /// create empty arrays and resolve Sources as a side effect.
        /// </summary>
        private void UpdateDescription()
        {
            string s;

            // FilterType.Измененный and any other value fall to the default prefix.
            switch (FilterType)
            {
                case FilterType.Локальный:
                    s = "Локальный фильтр: ";
                    break;
                case FilterType.Глобальный:
                    s = "Глобальный фильтр: ";
                    break;
                default:
                    s = "Название: ";
                    break;
            }

            s = $"{s}{Name} \r\n";
            s += $"Приоритет: с {LowSeverity} по {HighSeverity}\r\n";

            if (OnlyActual)
                s += "Только актуальные\r\n";

            if (OnlyActualOrNotAcked)
                s += "Только актуальные или неквитированные\r\n";

            if (OnlyNotAcked)
                s += "Только неквитированные\r\n";

            if (StartTime != null)
                s += $"Период c {StartTime}\r\n";

            if (EndTime != null)
                s += $"Период по {EndTime}\r\n";

            if (EventCategories.Length > 0)
            {
                s += "Категории: ";
                foreach (uint ID in EventCategories)
                    s += $"{IdToString(ID)}, ";

                s += "\r\n";
            }

            if (Sources.Count > 0)
            {
                s += "Источники: ";
                foreach (var obj in Sources)
                {
                    s += $"{obj}, ";
                    // Source names stop once the text passes 1000 characters; the check runs after
                    // appending, so the last name can push it past that.
                    if (s.Length > 1000)
                        break;
                }

                s += "\r\n";
            }

            if (Qualities.Length > 0)
            {
                s += "Качество: ";
                foreach (var q in Qualities)
                {
                    s += $"{LocalizedEnumConverter.GetDisplayValue(Qualities)}, ";
                }

                s += "\r\n";
            }

            if (EventIDs.Length > 0)
            {
                s += "Идентификаторы: ";
                foreach (var id in EventIDs)
                    s += $"{id}, ";

                s += "\r\n ";

            }

            if (ChildObjects == true)
            {
                s += "Включать дочерние объекты\r\n";
            }

            if (AlwaysIncludeCurrentObject == true)
            {
                s += "Показывать сообщения текущего объекта\r\n";
            }

            if (ChannelMask != 0)
            {
                s += $"Маска каналов: {ChannelMask}\r\n";
            }

            if (EventSourceTypeMask != 0)
            {
                s += $"Тип источников: {EventSourceTypeMask}\r\n";
            }

            if (FieldMask != 0)
            {
                s += $"Маска фильтров: {FieldMask}\r\n";
            }

            // Assigns only when the text differs, so PropertyChanged("Description") fires only for
            // a real change, even though the getter rebuilds the text on every read.
            if (_description != s)
            {
                Description = s;
            }
        }

        /// <summary>
        /// Создает копию фильтра без дочерних объектов
        /// </summary>
        /// <returns></returns>
        public EventFilterData CreateNewOneForChildComEnumerator()
        {
            // Clone copies the sources; ChildObjects is then turned off through its setter, whose
            // events reach only the clone's own empty handler lists.
            EventFilterData result = this.Clone();
            result.ChildObjects = false;
            return result;
        }

        /// <summary>
        /// Добавляет обработчик события OnBeforeFiltrUpdated для обработки до обновления фильтра
        /// </summary>
        public event EventFiltrUpdatedHandler BeforeEventFiltrUpdated
        {
            add
            {
                // After deserialization the [NonSerialized] list may be null, so add and remove
                // recreate it instead of failing.
                if (this.BeforeFiltrUpdatedHandlers == null)
                    this.BeforeFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
                this.BeforeFiltrUpdatedHandlers.Add(value);
            }
            remove
            {
                if (this.BeforeFiltrUpdatedHandlers == null)
                    this.BeforeFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
                this.BeforeFiltrUpdatedHandlers.Remove(value);
            }
        }

        public delegate void EventFiltrUpdatedHandler(object sender, EventFilterArgs e);

        /// <summary>
        /// Dispatches over a ToArray snapshot, so a handler may subscribe or unsubscribe during the
        /// call without breaking the loop. Handlers run in subscription order and share e, so each
        /// one sees a Break set by an earlier one.
        /// </summary>
        public virtual void OnBeforeEventFilterUpdated(EventFilterArgs e)
        {
            if (BeforeFiltrUpdatedHandlers == null)
                return;
            foreach (EventFiltrUpdatedHandler handler in BeforeFiltrUpdatedHandlers.ToArray())
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Добавляет обработчик события OnAfterEventFilterUpdated для обработки после обновления фильтра
        /// </summary>
        public event EventFiltrUpdatedHandler AfterEventFiltrUpdated
        {
            add
            {
                // Same lazy recreation as for the before-update handlers.
                if (this.AfterFiltrUpdatedHandlers == null)
                    this.AfterFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
                this.AfterFiltrUpdatedHandlers.Add(value);
            }
            remove
            {
                if (this.AfterFiltrUpdatedHandlers == null)
                    this.AfterFiltrUpdatedHandlers = new List<EventFiltrUpdatedHandler>();
                this.AfterFiltrUpdatedHandlers.Remove(value);
            }
        }

        public virtual void OnAfterEventFilterUpdated(EventFilterArgs e)
        {
            if (AfterFiltrUpdatedHandlers == null)
                return;
            // Same snapshot dispatch as OnBeforeEventFilterUpdated; callers invoke it only after
            // the value has been stored.
            foreach (EventFiltrUpdatedHandler handler in AfterFiltrUpdatedHandlers.ToArray())
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Добавляет обработчик события PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same lazy recreation as for the filter update handlers.
                if (this.PropertyChangedHandlers == null)
                    this.PropertyChangedHandlers = new List<PropertyChangedEventHandler>();
                this.PropertyChangedHandlers.Add(value);
            }
            remove
            {
                if (this.PropertyChangedHandlers == null)
                    this.PropertyChangedHandlers = new List<PropertyChangedEventHandler>();
                this.PropertyChangedHandlers.Remove(value);
            }
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChangedHandlers == null)
                return;
            // Each handler gets a fresh PropertyChangedEventArgs; the snapshot lets handlers
            // unsubscribe during the call.
            foreach (PropertyChangedEventHandler handler in this.PropertyChangedHandlers.ToArray())
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Tries the localized base name followed by 1, 2, 3 and so on, and returns the first one
        /// no filter in objs uses. Example: with "&lt;base&gt; 1" and "&lt;base&gt; 3" taken, it
        /// returns "&lt;base&gt; 2". objs is enumerated once per candidate.
        /// </summary>
        public static string GenerateName(IEnumerable<EventFilterData> objs)
        {
            int inc = 1;
            while (true)
            {
                string s = $"{SelbeLiaLocalization.EventFilter} {inc}";
                bool found = false;
                foreach (EventFilterData v in objs)
                {
                    if (v.Name == s)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return s;
                inc++;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        [Browsable(false)]
        public Guid GUID
        {
            // The only way to set the identity from outside, so a filter loaded or copied
            // elsewhere can keep a stored Guid instead of the one generated on construction.
            get { return this.Guid; }
            set { this.Guid = value; }
        }

        [DisplayName("Имя")]
        [Description("Имя фильтра")]
        [Category("Фильтр")]
        public string Name
        {
            get { return this._name; }
            // No equality check: every assignment notifies.
            set
            {
                this._name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public string Category
        {
            get { return this._category; }
            set
            {
                this._category = value;
                NotifyPropertyChanged("Category");
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public string Description
        {
            get
            {
                // The text is rebuilt on each read; the private setter is reached only from
                // UpdateDescription.
                UpdateDescription();
                return _description;
            }
            private set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [Browsable(false)]
        public bool ReadOnly
        {
            get
            {
                // Only global filters are read-only; local, changed and other types are editable.
                return (FilterType == FilterType.Глобальный) ? true : false;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Color ForeColor
        {
            // Stored only: no notification, and excluded from XML.
            get { return this._foreColor; }
            set { this._foreColor = value; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Color BackColor
        {
            get { return this._backColor; }
            set { this._backColor = value; }
        }

        [Browsable(false)]
        public bool Checked
        {
            get { return _checked; }
            // Runs the before/after pair and PropertyChanged on every assignment, even when the
            // value is unchanged; a Break from a before handler keeps the old value.
            set
            {
                EventFilterArgs args = new EventFilterArgs(this, "Checked", _checked, value);
                OnBeforeEventFilterUpdated(args);
                if (args.Break)
                    return;

                this._checked = value;

                OnAfterEventFilterUpdated(args);
                NotifyPropertyChanged("Checked");
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent: a second call, or the finalizer after an explicit Dispose,
        /// does nothing.
        /// </summary>
        private bool disposed;

        ~EventFilterData()
        {
            // Runs only when Dispose was never called, since Dispose suppresses finalization;
            // false keeps the managed handler lists untouched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Handler lists are cleared only on an explicit Dispose. The cached COM structure is
            // released on both paths and set to null, so later calls to GetCachedComFilter build
            // fresh structures.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.AfterFiltrUpdatedHandlers?.Clear();
                    this.BeforeFiltrUpdatedHandlers?.Clear();
                    this.PropertyChangedHandlers?.Clear();
                }

                if (_comFilter != null)
                {
                    this._comFilter.Dispose();
                    this._comFilter = null;
                }
                this.disposed = true;
            }
        }


        #endregion
    }
}
