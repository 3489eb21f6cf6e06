using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Archive.Events;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;

namespace SelbeLia.Archive.Tests
{
    /// <summary>
    /// The event archive on Firebird in runtime: the project's EventServer takes the connector as its
    /// provider when the runtime prepares the archives, creates the schema, writes the events its writer
    /// cycle takes from the queue, reads them back through the enumerator, stores acknowledgements and
    /// cleans, with the settings saved in the project, rows older than its depth and the oldest rows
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

        [TestMethod]
        public void EventsAreWrittenReadWithAFilterAndAcknowledged()
        {
            int connectorId = ArchiveHost.Connector.Id;
            Server.AppendEvent(connectorId, NewEvent(0, "Насос 1 включен", 100));
            Server.AppendEvent(connectorId, NewEvent(1, "Давление выше нормы", 700));
            Server.AppendEvent(connectorId, NewEvent(2, "Насос 2 включен", 100));
            Server.AppendEvent(connectorId, NewEvent(3, "Давление аварийное", 900));
            var recent = new EventFilterData { StartTime = T0.AddMinutes(-1) };
            ArchiveHost.WaitFor(() => Read(recent).Count == 4, "four events in the archive");

            var severe = new EventFilterData { StartTime = T0.AddMinutes(-1), LowSeverity = 500, HighSeverity = 1000 };
            List<EventRec> alarms = Read(severe);
            CollectionAssert.AreEqual(new[] { "Давление выше нормы", "Давление аварийное" }, alarms.Select(e => e.Message).ToArray());

            Server.AckEvents(connectorId, new[] { alarms[0].EventID }, "Проверено");
            ArchiveHost.WaitFor(() => Read(severe)[0].Comment == "Проверено", "the acknowledgement");
            Assert.IsTrue((Read(severe)[0].NewState & OpcEventState.Acked) != 0);
            Assert.IsTrue((Read(severe)[1].NewState & OpcEventState.Acked) == 0);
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
