/*
 * Decides whether an event, given either as EventData or as EventRec, passes a user-defined
 * filter. New copies an EventFilterData into private fields through Init, turning the field mask
 * into use-flags, normalizing the time bounds and marking the filter empty when an enabled
 * criterion can match nothing. Each Test runs its checks in a fixed order and returns false at the
 * first failing one, so an event passes only if every enabled check passes. The objects it accepts
 * come from the configured sources and branches when sources are used, otherwise from the IDs
 * added through AddHostTreeItemIfNeed. Branch descendants are resolved from the current project on
 * first need and then cached in the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Interfaces;

namespace SelbeLia.Hlp.Events
{
	public class EventFilter
	{
	    /// <summary>
	    /// Copied from the filter data but read only by ToString.
	    /// </summary>
	    private bool _childObjects;
		private bool _onlyActual;
		private bool _onlyNotAcked;
		private bool _onlyActualOrNotAcked;
	    private DateTime? _startTime;
	    private DateTime? _endTime;
	    /// <summary>
	    /// Filled only when the category criterion is enabled; Test compares each entry cast to int
	    /// against the event's category.
	    /// </summary>
	    private readonly List<uint> _eventCategories = new List<uint>();
	    private SelbeLiaEventTypeMask _eventSourceTypeMask;
	    private readonly List<EventID> _eventIDs = new List<EventID>();
        /// <summary>
        /// Union of _fullObjectSourceIds and all their descendants; it stays null until the first
        /// event that fails to match a listed source.
        /// </summary>
        private HashSet<int> _allFullObjectSourceIds;

	    private uint _lowSeverity;
	    private uint _highSeverity;
	    private uint _channelMask;

	    /// <summary>
	    /// Several source entries can share an ID with different conditions, so each ID maps to a
	    /// list.
	    /// </summary>
	    private readonly Dictionary<int, List<Source>> _sourcesByID= new Dictionary<int, List<Source>>();
        //Если это Ветка или Модуль, все потомки объекта обработаются по одному упрощенному критерию
        private readonly HashSet<int> _fullObjectSourceIds = new HashSet<int>();
        
	    /// <summary>
	    /// Set by Init when an enabled criterion has nothing to match; Test does not read it, so
	    /// callers have to check EmptyFilter themselves.
	    /// </summary>
	    private bool _emptyFilter;
	    private bool _showAllObjects;
        /// <summary>
        /// Only the keys are used; every value added is true.
        /// </summary>
        private readonly Dictionary<int, bool> _objectIDs = new Dictionary<int, bool>(); //для ускорения поиска
        private long _objectStateID;


		/// <summary>
		/// Private so that instances come only from New, which always runs Init.
		/// </summary>
		private EventFilter()
	    {
	    }

		public bool ShowAllObjects
	    {
	        get { return _showAllObjects; }
	        set { _showAllObjects = value; }
	    }

		public bool EmptyFilter
	    {
	        get { return _emptyFilter; }
	    }

	    public DateTime? StartTime
	    {
	        get { return _startTime; }
	    }

	    public DateTime? EndTime
	    {
	        get { return _endTime; }
	    }

	    private bool _useStartTime;
	    public bool UseStartTime
	    {
	        get { return _useStartTime; }
	    }

	    private bool _useEndTime;
        public bool UseEndTime
	    {
	        get { return _useEndTime; }
	    }

        public IList<EventID> EventIDs
	    {
	        get { return this._eventIDs; }
	    }

	    private bool _useEventID;

        public bool UseEventIDs
	    {
	        get { return _useEventID; }
	    }

        public long ObjectStateID
	    {
	        get { return _objectStateID; }
	    }

		private bool _useCategory;

		public bool UseCategory
	    {
	        get { return _useCategory; }
	    }

	    public List<uint> EventCategories
	    {
	        get { return this._eventCategories; }
	    }

        private bool _useSourceType;
        private bool _useSource;
        private bool _useSeverity;

	    private bool _useChannel;
	    public EventReadMethod EventReadMethod;

	    public EventData.EventDataFlags IgnoreMessagesWithFlags;

	    /// <summary>
	    /// currentItem is passed on to Source.New for each configured source.
	    /// </summary>
	    public static EventFilter New(EventFilterData f, ITreeItemHlp currentItem = null)
	    {
	        var result = new EventFilter();
	        result.Init(f, currentItem);
	        return result;
	    }

		/// <summary>
		/// Добавление элемента дерева в список объектов, события которых будут показаны
		/// </summary>
		/// <param name="treeItem"></param>
        public void AddHostTreeItemIfNeed(ITreeItemHlp treeItem)
        {
            if (treeItem == null)
            {
                _showAllObjects = true;
                return;
            }
            var id = treeItem.ID;
            if (this._objectIDs.ContainsKey(id))
                return;
            this._objectIDs.Add(id, true);
        }

	    void Init(EventFilterData f, ITreeItemHlp currentItem)
	    {
			_objectStateID = f.ObjectStateId;
			var fm = f.FieldMask;
		    // Each flag starts as its field-mask bit and some are cleared further down.
		    _useStartTime = (fm & EEventFilterField.effStartTime) != 0;
		    _useEndTime = (fm & EEventFilterField.effEndTime) != 0;
		    _useCategory = (fm & EEventFilterField.effCategory) != 0;
			_useSourceType = (fm & EEventFilterField.effSourceType) != 0;
			_useSource = (fm & EEventFilterField.effSource) != 0;
		    _useSeverity = (fm & EEventFilterField.effSeverity) != 0;
		    _useEventID = (fm & EEventFilterField.effEventID) != 0;
		    _useChannel = (fm & EEventFilterField.effChannel) != 0;

		    this._childObjects = f.ChildObjects;
		    this._onlyActual = f.OnlyActual;
			this._onlyActualOrNotAcked = f.OnlyActualOrNotAcked;
		    this._onlyNotAcked = f.OnlyNotAcked;

		    _eventSourceTypeMask = f.EventSourceTypeMask;
		    _highSeverity = f.HighSeverity;
		    _lowSeverity = f.LowSeverity;

		    this._endTime = f.EndTime;
		    // Net effect: the end bound stays in use only when its mask bit is set and EndTime is
		    // neither null nor DateTime.MaxValue; a null or MaxValue EndTime always clears
		    // _useEndTime.
		    if ((this._endTime != null) && ((this._endTime != DateTime.MaxValue) || (_useEndTime == false)))
		    {
		        if (this._endTime == DateTime.MaxValue)
		            _useEndTime = false;
		    }
		    else
		        _useEndTime = false;

		    _startTime = f.StartTime;
		    // Same rule for the start bound, with DateTime.MinValue as the unbounded value.
		    if ((_startTime != null) && ((_startTime != DateTime.MinValue) || (_useStartTime == false)))
		    {
		        if (_startTime == DateTime.MinValue)
		            _useStartTime = false;
		    }
		    else
		        _useStartTime = false;

		    _channelMask = f.ChannelMask;

		    if ((_useCategory) && (f.EventCategories != null))
		    {
		        _eventCategories.AddRange(f.EventCategories);
		    }
			if ((_useEventID) && (f.EventIDs != null))
			{
				_eventIDs.AddRange(f.EventIDs);
			}

			if (_useSource)
			{
				if (f.SourceList != null)
				{
					// Entries for which Source.New returns null are skipped and do not count
					// toward the empty-source check below.
					foreach (var s in f.SourceList)
					{
						var source = Source.New(s, currentItem);
						if (source != null)
						{
							if (!_sourcesByID.ContainsKey(source.Id))
							{
								_sourcesByID.Add(source.Id, new List<Source>());
							}
							_sourcesByID[source.Id].Add(source);
						}
					}
				}
				// Branch and module roots are recorded by ID only; Test expands their descendants
				// later.
				if (f.FullObjectSources != null)
				{
					foreach (ITreeObjectHlp treeObject in f.FullObjectSources)
					{
						this._fullObjectSourceIds.Add(treeObject.ID);
					}
				}
			}

			this.EventReadMethod = f.EventReadMethod;
			this.IgnoreMessagesWithFlags = f.IgnoreMessagesWithFlags;

			// A zero channel mask can match no event, since Test requires at least one common bit.
			if ((_useChannel) && (_channelMask == 0))
			{
				_emptyFilter = true;
			}

            // The severity range is inclusive, so a low bound above the high bound matches
            // nothing, while equal bounds match exactly that severity.
            if (_useSeverity == true && _highSeverity < _lowSeverity)
            {
                _emptyFilter = true;
            }

		    if ((_useCategory) && (_eventCategories.Count == 0))
		    {
                _emptyFilter = true;
            }
			if ((_useSource) && (_sourcesByID.Count == 0) && (_fullObjectSourceIds.Count == 0))
			{
				_emptyFilter = true;
			}
            if ((_useEventID) && (_eventIDs.Count == 0))
            {
                _emptyFilter = true;
            }

            // AllProject can only turn showing all objects on here; a false value leaves the
            // current setting unchanged.
            if (f.AllProject)
		        _showAllObjects = true;

        }

	    /// <summary>
	    /// Returns false at the first enabled criterion the event misses and true only when all
	    /// enabled criteria pass.
	    /// </summary>
	    public bool Test(EventData eventData)
		{
			// An object state ID of 0 or less disables this check.
			if ((_objectStateID > 0) && (_objectStateID != eventData.EventID.ObjectStateId))
				return false;
			// Uses the Channels getter, so a stored mask above int.MaxValue is compared as
			// int.MaxValue.
			if (_useChannel == true && (_channelMask & eventData.Channels) == 0)
                return false; //События в фильтре не обрабатываются
			// Any shared bit drops the event; with IgnoreMessagesWithFlags set to None, nothing is
			// dropped here.
			if (((IgnoreMessagesWithFlags & eventData.Flags)) != 0)
				return false;
			if (_useSourceType == true)
			{
                // The source type becomes a one-bit mask, so source type 3 tests bit 0x8 of
                // _eventSourceTypeMask.
                int etype = 1 << ((int)eventData.EventSourceType);
                if ((((int)_eventSourceTypeMask) & etype) == 0)
                    return false; //События в фильтре не обрабатываются
			}
		    if (_useSeverity == true)
		    {
		        if (eventData.Severity < this._lowSeverity)
		        {
		            return false; //События в фильтре не обрабатываются
		        }
		        if (eventData.Severity > this._highSeverity)
		        {
		            return false; //События в фильтре не обрабатываются
                }
		    }
		    // Only Condition events with the Active bit set pass.
		    if (_onlyActual == true)
		    {
			    if (eventData.EventType != OpcEventType.Condition || !eventData.NewStateActive)
			    {
				    return false; //показываем только активные НС-СОБ
			    }
		    }
		    // Passes only events that require acknowledgment and are not yet acknowledged.
		    if (_onlyNotAcked == true)
		    {
			    if (eventData.AckRequired == false ||
			        eventData.NewStateAcked == true)
			    {
					return false;
				}
		    }
			// Passes an event that is an active condition or still awaits a required
			// acknowledgment. For example, an inactive unacknowledged condition with AckRequired
			// set passes, while an inactive acknowledged one fails.
			if (_onlyActualOrNotAcked == true)
			{
				if (eventData.EventType != OpcEventType.Condition || !eventData.NewStateActive) // показываем активные НС-СОБ
				{
					if (!eventData.AckRequired || eventData.NewStateAcked) // показываем просквитированные НС-СОБ и ПРОСТЫЕ-СОБ
					{
						return false;
					}
				}
			}
            if (this._useCategory == true)
			{
				if (this._eventCategories.FindIndex(cat => (int)cat == eventData.Category) == -1)
				{
					return false;
				}
			}
            // When sources are used, the object-ID list is ignored and matching goes by source ID
            // instead.
            if (_useSource == true)
	        {
		        bool isListed = _sourcesByID.TryGetValue(eventData.SourceID, out var sourcesInDef);
		        bool inFullObjectSourceIds = false;
				// A listed entry matches if its Condition is -1, which accepts any condition, or
				// equals the event's condition. For example, source 42 listed with condition 5
				// fails for an event with condition 7, which then falls back to the branch set.
				if (isListed == false || 
					sourcesInDef.FindIndex(def => def.Condition == -1 || def.Condition == eventData.Condition) == -1)
					{ //Если источник не перечислен или условие не совпадает,
					//проверяем, входит ли источник в ветки из _fullObjectSourceIds
					if (_allFullObjectSourceIds == null)
					{ //Ленивое Вычисление. Преобразуем ветки по _fullObjectSourceIds в объекты
						// Filled once from the current project and reused for every later event,
						// so it reflects the tree as it was at that first use. A root the project
						// cannot resolve as a tree item stays in the set but adds no descendants.
						this._allFullObjectSourceIds = new HashSet<int>(_fullObjectSourceIds);
						var project = SelbeLiaHlp.Instance.CurrentProject;
						foreach (int sourceId in _fullObjectSourceIds)
						{
							if (project.SafeItemByID(sourceId) is ITreeItemHlp childItem)
								childItem.NavigateChilds(obj => _allFullObjectSourceIds.Add(obj.ID), SelbeLiaLib.TreeItemMask.All, false);
						}
					}
					inFullObjectSourceIds = _allFullObjectSourceIds.Contains(eventData.SourceID);
					if (inFullObjectSourceIds == false)
						return false; //Источник не указан в настройках фильтра
	        	}
		    }
		    else
            {
                // Without sources, the event's ObjectID must have been added through
                // AddHostTreeItemIfNeed unless all objects are shown.
                if (_showAllObjects == false)
                {
                    if (!this._objectIDs.ContainsKey(eventData.ObjectID))
                    {
                        return false;
                    }
                }
            }

		    // By event time the bounds test ActiveTime, by last change time they test the change
		    // stamp, and any other read method applies no time check. Both bounds are inclusive,
		    // so an event stamped exactly at StartTime or EndTime passes.
		    if (EventReadMethod == EventReadMethod.ReadByEventTime)
            {
                if (UseEndTime == true)
                {
                    if (EndTime != null && EndTime != DateTime.MinValue)
                        if (EndTime < eventData.ActiveTime)
                            return false;
                }
                if (UseStartTime == true)
                {
                    if (StartTime != null && StartTime != DateTime.MinValue)
                        if (StartTime > eventData.ActiveTime)
                            return false;
                }
            }
            else
                if (EventReadMethod == EventReadMethod.ReadByLastChangeTime)
                if (eventData.LastChangingTime != DateTime.MinValue)
                {
                    // Reached only when reading by last change time; an event whose
                    // LastChangingTime is DateTime.MinValue skips both bounds and passes this
                    // stage.
                    if (UseEndTime == true)
                    {
                        if (EndTime != null && EndTime != DateTime.MinValue)
                        {
                            var lastUpdateTime = eventData.LastChangingTime;
                            if (EndTime < lastUpdateTime)
                                return false;
                        }
                    }
                    if (UseStartTime == true)
                    {
                        if (StartTime != null && StartTime != DateTime.MinValue)
                        {
                            var lastUpdateTime = eventData.LastChangingTime;
                            if (StartTime > lastUpdateTime)
                                return false;
                        }
                    }
                }
		    // Matching relies on EventID.Equals, so it follows that type's notion of equality.
		    if ((_useEventID) && (this._eventIDs.FindIndex(eventID => eventID.Equals(eventData.EventID)) == -1))
		    {
                return false;
            }

            return true;
		}

	    /// <summary>
	    /// Applies the same checks in the same order to a stored record, except that the channel
	    /// mask and ignore flags are not tested. The state bits are read from NewState directly.
	    /// </summary>
	    public bool Test(EventRec eventRec)
	    {
			if ((_objectStateID > 0) && (_objectStateID != eventRec.EventID.ObjectStateId))
				return false;
            if (_useSourceType == true)
            {
				int etype = 1 << ((int)eventRec.EventSourceType);
                if ((((int)_eventSourceTypeMask) & etype) == 0)
                    return false;
            }
            if (_useSeverity == true)
            {
                if (eventRec.Severity < this._lowSeverity)
                {
                    return false; //События в фильтре не обрабатываются
                }
                if (eventRec.Severity > this._highSeverity)
                {
                    return false; //События в фильтре не обрабатываются
                }
            }
            if (_onlyActual == true)
            {
                if ((eventRec.EventType != OpcEventType.Condition) || ((eventRec.NewState & OpcEventState.Active) != OpcEventState.Active))
                {
                    return false; //показываем только активные НС-СОБ
                }
            }
            if (_onlyNotAcked == true)
            {
                if (eventRec.AckRequired == false ||
                    (eventRec.NewState & OpcEventState.Acked) == OpcEventState.Acked)
                {
                    return false;
                }
            }
            if (_onlyActualOrNotAcked == true)
            {
                if (eventRec.EventType != OpcEventType.Condition || (eventRec.NewState & OpcEventState.Active) != OpcEventState.Active) // показываем активные НС-СОБ
                {
                    if (eventRec.AckRequired == false || (eventRec.NewState & OpcEventState.Acked) == OpcEventState.Acked) // показываем просквитированные НС-СОБ и ПРОСТЫЕ-СОБ
                    {
                        return false;
                    }
                }
            }
            if (this._useCategory == true)
            {
                if (this._eventCategories.FindIndex(cat => (int)cat == eventRec.EventCategory) == -1)
                {
                    return false;
                }
            }
            if (this._useSource == true)
            {
                bool isListed = _sourcesByID.TryGetValue(eventRec.SourceID, out var sourcesInDef);
                bool inFullObjectSourceIds = false;
                if (isListed == false ||
                    sourcesInDef.FindIndex(def => def.Condition == -1 || def.Condition == eventRec.Condition) == -1)
                { //Если источник не перечислен или условие не совпадает,
                  //проверяем, входит ли источник в ветки из _fullObjectSourceIds
                    if (_allFullObjectSourceIds == null)
                    { //Ленивое Вычисление. Преобразуем ветки по _fullObjectSourceIds в объекты
                        // Same lazy expansion as in the EventData overload; both overloads build
                        // and share the one cached set.
                        this._allFullObjectSourceIds = new HashSet<int>(_fullObjectSourceIds);
                        var project = SelbeLiaHlp.Instance.CurrentProject;
                        foreach (int sourceId in _fullObjectSourceIds)
                        {
                            if (project.SafeItemByID(sourceId) is ITreeItemHlp childItem)
                                childItem.NavigateChilds(obj => _allFullObjectSourceIds.Add(obj.ID), SelbeLiaLib.TreeItemMask.All, false);
                        }
                    }
                    inFullObjectSourceIds = _allFullObjectSourceIds.Contains(eventRec.SourceID);
                    if (inFullObjectSourceIds == false)
                        return false; //Источник не указан в настройках фильтра
                }
            }
            else
            {
                if (_showAllObjects == false)
                {
					if (!this._objectIDs.ContainsKey(eventRec.ObjectID))
					{
                        return false;
                    }
                }
            }

            if (EventReadMethod == EventReadMethod.ReadByEventTime)
            {
                if (UseEndTime == true)
                {
                    if (EndTime != null && EndTime != DateTime.MinValue)
                        if (EndTime < eventRec.ActiveTime)
                            return false;
                }
                if (UseStartTime == true)
                {
                    if (StartTime != null && StartTime != DateTime.MinValue)
                        if (StartTime > eventRec.ActiveTime)
                            return false;
                }
            }
            else
                if (EventReadMethod == EventReadMethod.ReadByLastChangeTime)
                if (eventRec.LastUpdateTime != DateTime.MinValue)
                {
                    if (UseEndTime == true)
                    {
                        if (EndTime != null && EndTime != DateTime.MinValue)
                        {
                            if (EndTime < eventRec.LastUpdateTime)
                                return false;
                        }
                    }
                    if (UseStartTime == true)
                    {
                        if (StartTime != null && StartTime != DateTime.MinValue)
                        {
                            if (StartTime > eventRec.LastUpdateTime)
                                return false;
                        }
                    }
                }
            if ((_useEventID) && (this._eventIDs.FindIndex(eventID => eventID.Equals(eventRec.EventID)) == -1))
            {
                return false;
            }

            return true;
        }

	    public override string ToString()
	    {
		    // Prints the flags, time bounds and severity range, but not categories, sources,
		    // channels or event IDs.
		    return $"ChildObjects: {_childObjects}, OnlyActual: {_onlyActual}, OnlyNotAcked: {_onlyNotAcked}, OnlyActualOrNotAcked: {_onlyActualOrNotAcked}, StartTime: {_startTime}, EndTime: {_endTime}, LowSeverity: {_lowSeverity}, HighSeverity: {_highSeverity}, ShowAllObjects: {_showAllObjects}";
	    }
	}

	/// <summary>
	/// Carries one filter property change with its old and new values; the constructor does not set
	/// Break, so it starts false.
	/// </summary>
	public class EventFilterArgs : EventArgs
	{
		public EventFilterArgs(EventFilterData N, string property, object oldvalue, object newvalue)
		{
			Filtr = N;
			Property = property;
			OldValue = oldvalue;
			NewValue = newvalue;
		}

		public EventFilterData Filtr { get; set; }
		public string Property { get; set; }
		public bool Break { get; set; }
		public object OldValue { get; set; }
		public object NewValue { get; set; }
	}
}
