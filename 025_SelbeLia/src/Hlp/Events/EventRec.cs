using System;
using AlvaVio.Library.Interop.WinAPI;
using OpcRcw.Ae;
using SelbeLia.Interfaces;

namespace SelbeLia.Hlp.Events
{
    /// <summary>
    /// An event as the journals and archive readers hand it on: the event's data plus the texts
    /// resolved in the project (source name, condition name, category).
    /// </summary>
    [Serializable]
    public class EventRec
    {
        public EventID EventID { get; set; }
        public int SourceID { get; set; }
        public int ObjectID { get; set; }
        public int Condition { get; set; }
        public short Subcondition { get; set; }
        public SelbeLiaEventType EventSourceType { get; set; }
        public OpcEventState NewState { get; set; }
        public OpcEventType EventType { get; set; }
        public ushort Quality { get; set; }
        public DateTime ActiveTime { get; set; }
        public DateTime? LastUpdateTime { get; set; }
        public int ActorID { get; set; }
        public bool AckRequired { get; set; }
        public int EventCategory { get; set; }
        public uint Severity { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string ConditionName { get; set; }
        public string Comment { get; set; }

        [NonSerialized]
        private IAlarmCategoryHlp _alarmCategory;

        /// <summary>
        /// Category of the event in the project; a category the project does not know gives the
        /// default one.
        /// </summary>
        public IAlarmCategoryHlp AlarmCategory
        {
            get { return _alarmCategory ?? (_alarmCategory = SelbeLiaHlp.Instance.CurrentProject.SystemTreeRootItem.GetCategory(EventCategory)); }
        }

        public static EventRec New(EventData data, IProjectHlp project)
        {
            var result = new EventRec
            {
                EventID = data.EventID,
                SourceID = data.SourceID,
                ObjectID = data.ObjectID,
                Condition = data.Condition,
                Subcondition = data.Subcondition,
                EventSourceType = data.EventSourceType,
                NewState = data.NewState,
                EventType = data.EventType,
                Quality = data.Quality,
                ActiveTime = data.ActiveTime,
                LastUpdateTime = data.LastEventTime,
                ActorID = data.ActorID,
                AckRequired = data.AckRequired,
                EventCategory = data.Category,
                Severity = data.Severity,
                Message = data.Message,
                Comment = data.Comment,
            };
            result.ResolveNames(project);
            return result;
        }

        public static EventRec New(EVENT_REC rec, IProjectHlp project)
        {
            var result = new EventRec
            {
                EventID = rec.eventID,
                SourceID = rec.nSourceID,
                ObjectID = rec.nObjectID,
                Condition = rec.nCondition,
                Subcondition = rec.nSubcondition,
                EventSourceType = (SelbeLiaEventType)rec.nEventSourceType,
                NewState = (OpcEventState)rec.wNewState,
                EventType = (OpcEventType)rec.dwEventType,
                Quality = rec.wQuality,
                ActiveTime = rec.ftActiveTime.FILETIMEToDateTimeUtc(),
                LastUpdateTime = Conversions.GetNullableDateTimeFrom(rec.ftLastUpdateTime),
                ActorID = rec.nActorID,
                AckRequired = rec.bAckRequired != 0,
                EventCategory = rec.nCategory,
                Severity = rec.dwSeverity,
                Source = rec.szSource,
                Message = rec.szMessage,
                ConditionName = rec.szConditionName,
                Comment = rec.szComment,
            };
            if (string.IsNullOrEmpty(result.Source))
                result.ResolveNames(project);
            return result;
        }

        /// <summary>
        /// An event an OPC AE server reports: the source comes as its name, which the project
        /// resolves to the object's ID when it knows it.
        /// </summary>
        public static EventRec New(ONEVENTSTRUCT ev, IProjectHlp project)
        {
            var result = new EventRec
            {
                Source = ev.szSource,
                Message = ev.szMessage,
                ConditionName = ev.szConditionName,
                NewState = (OpcEventState)ev.wNewState,
                EventType = (OpcEventType)ev.dwEventType,
                EventCategory = ev.dwEventCategory,
                Severity = (uint)ev.dwSeverity,
                Quality = (ushort)ev.wQuality,
                AckRequired = ev.bAckRequired != 0,
                ActiveTime = DateTime.FromFileTimeUtc(((long)ev.ftActiveTime.dwHighDateTime << 32) | (uint)ev.ftActiveTime.dwLowDateTime),
                LastUpdateTime = DateTime.FromFileTimeUtc(((long)ev.ftTime.dwHighDateTime << 32) | (uint)ev.ftTime.dwLowDateTime),
            };
            if (project != null && !string.IsNullOrEmpty(ev.szSource))
            {
                var source = project.SafeItem(ev.szSource);
                if (source != null)
                    result.SourceID = source.ID;
            }
            return result;
        }

        /// <summary>
        /// The source's full name from the project tree (empty without a project or an unknown
        /// source) and the condition's name.
        /// </summary>
        private void ResolveNames(IProjectHlp project)
        {
            if (project != null && SourceID != 0)
            {
                var source = project.SafeItemByID(SourceID);
                if (source != null)
                    Source = source.FullName;
            }
            if (Source == null)
                Source = string.Empty;
            if (ConditionName == null)
                ConditionName = Enum.IsDefined(typeof(Common.Events.ESysConditions), Condition)
                    ? ((Common.Events.ESysConditions)Condition).ToString()
                    : Condition.ToString();
        }

        public EVENT_REC ToCom()
        {
            return new EVENT_REC
            {
                eventID = EventID,
                nSourceID = SourceID,
                nObjectID = ObjectID,
                nCondition = Condition,
                nSubcondition = Subcondition,
                nEventSourceType = (short)EventSourceType,
                wNewState = (ushort)NewState,
                dwEventType = (uint)EventType,
                wQuality = Quality,
                ftActiveTime = Conversions.DateTimeUtcToFILETIME(ActiveTime),
                ftLastUpdateTime = Conversions.DateTimeUtcToFILETIME(LastUpdateTime),
                nActorID = ActorID,
                bAckRequired = (uint)(AckRequired ? 1 : 0),
                nCategory = EventCategory,
                dwSeverity = Severity,
                szSource = Source,
                szMessage = Message,
                szConditionName = ConditionName,
                szComment = Comment,
            };
        }

        public override string ToString()
        {
            return string.Format("{0} {1}: {2}", ActiveTime.ToLocalTime(), Source, Message);
        }
    }
}
