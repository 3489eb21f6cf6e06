using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.RT;
using SelbeLia.RT.Statistic;

namespace SelbeLia.Common.Tests
{
    /// <summary>
    /// The runtime's statistics service writes each registered holder to the trace once its
    /// WritingTimeout has passed: an expanded holder one line a value, another all in one line with
    /// its dynamic values. (Its run in a runtime session: the host stand-in's tests.)
    /// </summary>
    [TestClass]
    public class StatisticServiceTests
    {
        [TestMethod]
        public void HoldersAreWrittenWhenTheirWritingTimeoutHasPassed()
        {
            var service = new StatisticService(new RTManager());
            var expanded = new Holder("Развернутая", TimeSpan.Zero, true);
            service.RegisterStatisticHolder(expanded);
            service.RegisterStatisticHolder(new Holder("Сводная", TimeSpan.Zero, false));
            service.RegisterStatisticHolder(new Holder("Редкая", TimeSpan.FromHours(1), true));
            Assert.AreSame(expanded, service.GetStatisticHolder("Развернутая"));
            Assert.IsNull(service.GetStatisticHolder("Нет"));
            Assert.IsFalse(service.CycleRegisterd);

            var lines = WriteOnce(service);
            CollectionAssert.AreEqual(new[] { "Statistic Развернутая: Count = 7", "Statistic Развернутая: Name = Развернутая" },
                lines.Where(line => line.Contains("Развернутая")).ToArray());
            CollectionAssert.AreEqual(new[] { "Statistic Сводная: Count = 7; Name = Сводная; [Цикл].Count = 3" },
                lines.Where(line => line.Contains("Сводная")).ToArray());
            Assert.IsFalse(lines.Any(line => line.Contains("Редкая")));
        }

        private static string[] WriteOnce(StatisticService service)
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                Assert.IsTrue(service.Update());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            // Each line starts with its time and thread: "... [id] Statistic ...".
            return log.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Substring(line.IndexOf("Statistic ", StringComparison.Ordinal))).ToArray();
        }

        public class Holder : IStatisticHolder, IDynamicStatisticInfo
        {
            public Holder(string name, TimeSpan writingTimeout, bool expandProperties)
            {
                StatisticName = name;
                WritingTimeout = writingTimeout;
                ExpandProperties = expandProperties;
            }

            public int Count => 7;
            public string Name => StatisticName;

            [System.ComponentModel.Browsable(false)]
            public TimeSpan WritingTimeout { get; }
            [System.ComponentModel.Browsable(false)]
            public string StatisticName { get; }
            [System.ComponentModel.Browsable(false)]
            public object StatisticInfo => ExpandProperties ? (object)new { Count, Name } : this;
            [System.ComponentModel.Browsable(false)]
            public bool ExpandProperties { get; }

            public IDictionary<string, object> GetDynamicStatisticInfo()
            {
                return new Dictionary<string, object> { { "[Цикл].Count", 3 } };
            }
        }
    }
}
