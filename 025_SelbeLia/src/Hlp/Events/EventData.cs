/*
 * Holds one alarm or event record as managed data and converts it to and from the native
 * EVENT_INTERNAL structure. From copies each native field, casting state, type and source type to
 * their enums. It reads the inactive and acknowledge times only when the new state calls for them,
 * and can resolve the host computer ID through a project lookup. ToCom maps the fields back,
 * passing the raw channel mask. The extra field set lives in two linked forms, a JSON string and a
 * lazily built dictionary, which their setters keep in step.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Interfaces;
using Newtonsoft.Json;

namespace SelbeLia.Hlp.Events
{
    [Serializable]
    public class EventData
	{
	    private int _sourceID;
		private int _objectID;
	    private int _condition;
	    private short _subcondition;
	    private OpcEventState _newState;
	    private DateTime _activeTime;
	    private DateTime? _inactiveTime;
		private DateTime? _ackTime;
	    private int _actorID;
	    private OpcEventType _eventType;
	    private ushort _quality;
	    private string _message;
        private EventID _eventID;
	    private SelbeLiaEventType _eventSourceType;
	    private bool _ackRequired;
	    private int _category;
	    private uint _severity;
	    private uint _channels;
	    private string _comment;
	    private string _fields;
	    /// <summary>
	    /// Cache of the parsed Fields JSON; null means it has not been parsed yet or was
	    /// invalidated by the Fields setter.
	    /// </summary>
	    private Dictionary<string, string> _fieldsByName;
	    private int _actorCompID;
        /// <summary>
        /// Filled by From from the source item's HostComputerID when a project is given and
        /// resolves the source; otherwise it stays 0.
        /// </summary>
        public int CompId;
		/// <summary>
		/// EventFilter compares this against its start and end times when reading by last change
		/// time; a value of DateTime.MinValue makes the filter skip both time bounds.
		/// </summary>
		public DateTime LastChangingTime;

		[Flags]
		public enum EventDataFlags
		{
			None = 0,
			/// <summary>
			/// EventFilter.Test drops an event when any bit set here is also set in the filter's
			/// IgnoreMessagesWithFlags.
			/// </summary>
			IgnoreSync = 0x1,
		}
		public EventDataFlags Flags;
		/// <summary>
		/// The delegate is excluded from binary serialization, so a deserialized copy has it null.
		/// </summary>
		[NonSerialized]
        public Action OnWriteDelegate;

		/// <summary>
		/// Builds the record without a project, so CompId is left at 0.
		/// </summary>
		public static EventData From(EVENT_INTERNAL pEvent)
        {
			return From(pEvent, null);
        }
        public static EventData From(EVENT_INTERNAL pEvent, IProjectHlp project)
        {
            EventData result = new EventData
            {
                SourceID = pEvent.nSourceID,
                ObjectID = pEvent.nObjectID,
                Condition = pEvent.nCondition,
                Subcondition = pEvent.nSubcondition,
                NewState = (OpcEventState)pEvent.wNewState,
                ActiveTime = pEvent.ftActiveTime.FILETIMEToDateTimeUtc(),
                ActorID = pEvent.nActorID,
                ActorCompID = pEvent.nActorCompID,
                EventType = (OpcEventType)pEvent.dwEventType,
                Quality = (ushort)pEvent.wQuality,
                Message = pEvent.szMessage,
                EventID = pEvent.eventID,
                EventSourceType = (SelbeLiaEventType)pEvent.nEventSourceType,
                AckRequired = pEvent.bAckRequired != 0,
                Category = pEvent.nCategory,
                Severity = pEvent.dwSeverity,
                Channels = pEvent.dwChannels,
                Comment = pEvent.szComment,
                Fields = pEvent.szFields,
            };
            // The inactive time is taken only when the new state lacks the Active bit; an active
            // event keeps InactiveTime null whatever the native field holds.
            if (!result.NewStateActive)
            {
                result.InactiveTime = Conversions.GetNullableDateTimeFrom(pEvent.ftInactiveTime);
            }
            // Likewise the acknowledge time is read only when the Acked bit is set, so an
            // unacknowledged event keeps AckTime null.
            if (result.NewStateAcked)
            {
                result.AckTime = Conversions.GetNullableDateTimeFrom(pEvent.ftAckTime);
            }
            // Source ID 0 is never looked up, and a source the project cannot resolve also leaves
            // CompId at 0.
            if (project != null && result.SourceID != 0)
            {
                var source = project.SafeItemByID(result.SourceID);
                if (source != null)
                    result.CompId = source.HostComputerID;
            }
            return result;
        }

	    public int SourceID
	    {
	        get { return _sourceID; }
	        set { _sourceID = value; }
	    }

		public int ObjectID
		{
			get { return _objectID; }
			set { _objectID = value; }
		}

	    public int Condition
	    {
	        get { return _condition; }
	        set { _condition = value; }
	    }

	    public short Subcondition
	    {
	        get { return _subcondition; }
	        set { _subcondition = value; }
	    }

	    public OpcEventState NewState
	    {
	        get { return _newState; }
	        set { _newState = value; }
	    }

	    /// <summary>
	    /// True whenever the Acked bit is set in NewState, whatever the other bits are.
	    /// </summary>
	    public bool NewStateAcked
	    {
		    get { return (NewState & OpcEventState.Acked) != 0; }
	    }

	    public bool NewStateActive
	    {
		    get { return (NewState & OpcEventState.Active) != 0; }
	    }

	    public DateTime ActiveTime
	    {
	        get { return _activeTime; }
	        set { _activeTime = value; }
	    }

	    public DateTime? InactiveTime
	    {
	        get { return _inactiveTime; }
	        set { _inactiveTime = value; }
	    }

        public DateTime? AckTime
	    {
	        get { return _ackTime; }
	        set { _ackTime = value; }
	    }

		public int ActorID
	    {
	        get { return _actorID; }
	        set { _actorID = value; }
	    }

	    public OpcEventType EventType
	    {
	        get { return _eventType; }
	        set { _eventType = value; }
	    }

	    public ushort Quality
	    {
	        get { return _quality; }
	        set { _quality = value; }
	    }

	    public string Message
	    {
	        get { return _message; }
	        set { _message = value; }
	    }

        public EventID EventID
	    {
	        get { return _eventID; }
	        set { _eventID = value; }
	    }

	    public SelbeLiaEventType EventSourceType
	    {
	        get { return _eventSourceType; }
	        set { _eventSourceType = value; }
	    }

	    public bool AckRequired
	    {
	        get { return _ackRequired; }
	        set { _ackRequired = value; }
	    }

        public int Category
	    {
	        get { return _category; }
	        set { _category = value; }
	    }

	    public uint Severity
	    {
	        get { return _severity; }
	        set { _severity = value; }
	    }

        public uint Channels
	    {
	        // Clamped to int.MaxValue (the archives write it to an integer column), so a stored
	        // 0x80000000 reads back as 0x7FFFFFFF; ToCom passes the stored mask to the native structure.
	        get { return (_channels > int.MaxValue) ? int.MaxValue : _channels; }
	        set { _channels = value; }
	    }

        public string Comment
	    {
	        get { return _comment; }
	        set { _comment = value; }
	    }

        public string Fields
	    {
	        get { return _fields; }
	        set
	        {
	            // Setting the string drops the cached dictionary, so the next FieldsByName read
	            // parses the new value.
	            _fields = value;
                _fieldsByName = null;
	        }
	    }

	    public Dictionary<string, string> FieldsByName
	    {
	        // Parsed on first read and cached; a null or empty string gives an empty dictionary.
	        // Edits made to the returned dictionary stay in the cache only, because Fields is
	        // rewritten just when FieldsByName is assigned.
	        get { return _fieldsByName ?? (_fieldsByName = DeserializeFields(_fields)); }
	        set
	        {
	            _fieldsByName = value;
	            // Assigning the dictionary reserializes it at once so both forms agree; assigning
	            // null makes Fields null as well.
	            _fields = SerializeFields(_fieldsByName);
	        }
	    }

		/// <summary>
		/// Latest of the active, inactive and acknowledge times. For example active 10:00, inactive
		/// 10:05 and ack 10:02 give 10:05; with both optional times null the result is the active
		/// time.
		/// </summary>
		public DateTime? LastEventTime
		{
			get
			{
				var result = (DateTime?)_activeTime;
				if (_inactiveTime != null && _inactiveTime > result)
				{
					result = _inactiveTime;
				}
				if (_ackTime != null && _ackTime > result)
				{
					result = _ackTime;
				}
				return result;
			}
		}

	    public int ActorCompID
	    {
	        get { return _actorCompID; }
	        set { _actorCompID = value; }
	    }

	    /// <summary>
	    /// Unlike NewStateActive, this is true only for Condition-type events whose Active bit is
	    /// set.
	    /// </summary>
	    public bool IsActive
	    {
			get { return (_eventType == OpcEventType.Condition) && ((_newState & OpcEventState.Active) != 0); }
	    }

	    public EventRec ToRec(IProjectHlp project)
	    {
		    // Delegates entirely to EventRec.New with this record and the project.
		    return EventRec.New(this, project);
	    }

        /// <summary>
        /// Times go back through DateTimeUtcToFILETIME, so they are treated as UTC; the ack flag
        /// becomes 1 or 0 for the native field.
        /// </summary>
        public EVENT_INTERNAL ToCom()
	    {
		    EVENT_INTERNAL result = new EVENT_INTERNAL
			{
				nSourceID = SourceID,
				nObjectID = ObjectID,
				nCondition = Condition, 
				nSubcondition = Subcondition,
				wNewState = (ushort) NewState,
				ftActiveTime = ActiveTime.DateTimeUtcToFILETIME(),
				ftInactiveTime = InactiveTime.DateTimeUtcToFILETIME(),
				ftAckTime = AckTime.DateTimeUtcToFILETIME(),
				nActorID = ActorID,
			    nActorCompID = ActorCompID,
				dwEventType = (uint) EventType,
				wQuality = Quality,
			    szMessage = Message,
				eventID = EventID,
				nEventSourceType = (short) EventSourceType,
				bAckRequired = (uint) (AckRequired ? 1 : 0),  
			    nCategory = Category,
				dwSeverity = Severity, 
				dwChannels = _channels,
			    szComment = Comment,
			    szFields = Fields
			};
		    return result;
	    }

	    public override string ToString()
	    {
		    // All three times are converted from UTC to local before formatting, and missing
		    // inactive or ack times print as "(null)".
		    return
				$"(SourceID {_sourceID}) {PinValue.FormatTime(_activeTime.ToLocalTime())} {(_inactiveTime != null ? PinValue.FormatTime(_inactiveTime.Value.ToLocalTime()) : "(null)")} {(_ackTime != null ? PinValue.FormatTime(_ackTime.Value.ToLocalTime()) : "(null)")} : {_message}";
	    }

	    #region static
        /// <summary>
        /// Only the event ID is set; every other member keeps its default value.
        /// </summary>
        public static EventData From(EventID eventId)
        {
	        return new EventData{EventID = eventId};
        }
		public static string SerializeFields(Dictionary<string, string> fieldsByName)
		{
			// A null dictionary gives a null string, while an empty one serializes to an empty
			// JSON object.
			if (fieldsByName == null)
		        return null;
			return JsonConvert.SerializeObject(fieldsByName);
	    }
		public static Dictionary<string, string> DeserializeFields(string fields)
		{
			// Null and empty strings both yield a new empty dictionary rather than null.
			if (string.IsNullOrEmpty(fields))
				return new Dictionary<string, string>();
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(fields);
	    }
	    #endregion
	}
}
