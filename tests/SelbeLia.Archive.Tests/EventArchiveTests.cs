using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Archive.Events;
using SelbeLia.Archive.Events.Adapters;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace SelbeLia.Archive.Tests
{
    /// <summary>
    /// The event archive on Firebird in runtime: the project's EventServer takes the connector as its
    /// provider when the runtime prepares the archives and creates the schema; the object's event archive
    /// that the runtime creates through COM (ComToNetEventArchive) appends events, which the writer cycle
    /// takes from the queue, enumerates them back and stores acknowledgements; the server cleans, with
    /// the settings saved in the project, rows older than its depth and the oldest rows
    /// when the table outgrows its limit.
    /// </summary>
    [TestClass]
    public class EventArchiveTests
    {
        // an hour ago, inside the two-hour depth the host sets
        private static readonly DateTime T0 = new DateTime(DateTime.UtcNow.AddHours(-1).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);

        private static EventServer Server => ArchiveHost.ProjectHlp.GetService<EventServer>();

        private static EventData NewEvent(int second, string message, uint severity)
        {
            var data = EventData.From(new EventID((ulong)T0.AddSeconds(second).ToFileTimeUtc(), (ulong)(second + 10000)));
            data.ActiveTime = T0.AddSeconds(second);
            data.SourceID = ArchiveHost.Object.Id;
            data.ObjectID = ArchiveHost.Object.Id;
            data.NewState = OpcEventState.Enabled | OpcEventState.Active;
            data.Message = message;
            data.Severity = severity;
            data.AckRequired = true;
            return data;
        }

        private static List<EventRec> Read(EventFilterData filter)
        {
            var item = (ITreeItemHlp)ITreeObjectHlp.CreateHlp(ArchiveHost.Object);
            return Server.CreateEnumerator(item, filter, false).Next(100);
        }

        // the runtime's side of IEnumEvents.Next: a buffer of EVENT_RECs, read and freed
        private static EVENT_REC[] Read(IEventArchive archive, EventFilterData filter)
        {
            IEnumEvents events;
            using (EVENT_FILTER com = filter.ToCom())
                archive.EnumEvents(com, 0, out events);
            int size = Marshal.SizeOf(typeof(EVENT_REC));
            IntPtr buffer = Marshal.AllocCoTaskMem(size * 100);
            events.Next(100, buffer, out int fetched);
            EVENT_REC[] result = Enumerable.Range(0, fetched).Select(i => EVENT_REC.Unmarshall(buffer + i * size, true)).ToArray();
            Marshal.FreeCoTaskMem(buffer);
            return result;
        }

        [TestMethod]
        public void EventsAreWrittenReadWithAFilterAndAcknowledged()
        {
            // the runtime creates the object's event archive and hands it its tree item
            var archive = new ComToNetEventArchive();
            ((IArchiveCommon)archive).ObjectItem = ArchiveHost.Object;
            IEventArchive events = archive;
            events.Append(NewEvent(0, "Насос 1 включен", 100).ToCom(), out _);
            events.Append(NewEvent(1, "Давление выше нормы", 700).ToCom(), out _);
            events.Append(NewEvent(2, "Насос 2 включен", 100).ToCom(), out _);
            events.Append(NewEvent(3, "Давление аварийное", 900).ToCom(), out _);
            var recent = new EventFilterData { StartTime = T0.AddMinutes(-1) };
            ArchiveHost.WaitFor(() => Read(events, recent).Length == 4, "four events in the archive");

            var severe = new EventFilterData { StartTime = T0.AddMinutes(-1), LowSeverity = 500, HighSeverity = 1000 };
            EVENT_REC[] alarms = Read(events, severe);
            CollectionAssert.AreEqual(new[] { "Давление выше нормы", "Давление аварийное" }, alarms.Select(e => e.szMessage).ToArray());

            EventID[] ids = { alarms[0].eventID };
            events.AckEvents(1, ref ids, "Проверено");
            ArchiveHost.WaitFor(() => Read(events, severe)[0].szComment == "Проверено", "the acknowledgement");
            alarms = Read(events, severe);
            Assert.IsTrue((alarms[0].wNewState & (ushort)OpcEventState.Acked) != 0);
            Assert.IsTrue((alarms[1].wNewState & (ushort)OpcEventState.Acked) == 0);
        }

        [TestMethod]
        public void TheArchivesInternalReadGivesEventsInTheInternalLayout()
        {
            // five minutes back: after the reset test's event, before the recent ones
            var archive = new ComToNetEventArchive();
            ((IArchiveCommon)archive).ObjectItem = ArchiveHost.Object;
            IEventArchive events = archive;
            events.Append(NewEvent(-300, "Клапан закрыт", 300).ToCom(), out _);
            events.Append(NewEvent(-299, "Клапан открыт", 400).ToCom(), out _);
            var filter = new EventFilterData { StartTime = T0.AddSeconds(-301) };
            ArchiveHost.WaitFor(() => Read(events, filter).Count(e => e.szMessage.StartsWith("Клапан")) == 2, "two events in the archive");

            // the runtime's side of IEnumEvents.NextInternal: a buffer of EVENT_INTERNALs, read and freed
            IEnumEvents enumEvents;
            using (EVENT_FILTER com = filter.ToCom())
                events.EnumEvents(com, 0, out enumEvents);
            int size = Marshal.SizeOf(typeof(EVENT_INTERNAL));
            IntPtr buffer = Marshal.AllocCoTaskMem(size * 10);
            enumEvents.NextInternal(10, buffer, out int fetched);
            EVENT_INTERNAL[] read = Enumerable.Range(0, fetched).Select(i => EVENT_INTERNAL.Unmarshall(buffer + i * size, true)).ToArray();
            Marshal.FreeCoTaskMem(buffer);
            CollectionAssert.AreEqual(new[] { "Клапан закрыт", "Клапан открыт" }, read.Take(2).Select(e => e.szMessage).ToArray());
            CollectionAssert.AreEqual(new uint[] { 300, 400 }, read.Take(2).Select(e => e.dwSeverity).ToArray());
        }

        [TestMethod]
        public void ResettingTheSourceFilterShowsTheObjectsEventsAgain()
        {
            // ten minutes back: before the other tests' recent events, after their old ones
            Server.AppendEvent(ArchiveHost.Connector.Id, NewEvent(-600, "Задвижка открыта", 100));
            // a journal filter that names a source, then reset by the user
            var filter = new EventFilterData { StartTime = T0.AddMinutes(-11) };
            filter.Sources = new List<ITreeObjectHlp> { ITreeObjectHlp.CreateHlp(ArchiveHost.Object) };
            filter.ResetSourceFilter();
            ArchiveHost.WaitFor(() => Read(filter).Any(e => e.Message == "Задвижка открыта"), "the object's event after the reset");
        }

        [TestMethod]
        public void OneCleanerTickRemovesEventsOlderThanTheDepthThenTheOldestOverTheSizeLimit()
        {
            // older than every other test's events: three hours (beyond the two-hour depth), then 100, 95, 90 minutes
            int connectorId = ArchiveHost.Connector.Id;
            foreach (int minutes in new[] { 120, 40, 35, 30 })
                Server.AppendEvent(connectorId, NewEvent(-minutes * 60, "Событие " + minutes, 100));
            Func<string[]> old = () => Read(new EventFilterData()).Select(e => e.Message).Where(m => m.StartsWith("Событие")).ToArray();
            ArchiveHost.WaitFor(() => old().Length == 4, "four old events in the archive");

            Server.GetProvider(connectorId).Cleaner.Update();
            CollectionAssert.AreEqual(new[] { "Событие 30" }, old());
        }
    }
}
