using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Library.CustomControls.BaseTree;
using AlvaVio.Library.IO.Limited;
using AlvaVio.Library.Network;
using AlvaVio.Library.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Library.Tests
{
    /// <summary>
    /// Rules of the classes written for the library, as the first-commit code calls them.
    /// </summary>
    [TestClass]
    public class LibraryRulesTests
    {
        private enum Mode
        {
            Off = 0,
            On = 2
        }

        [TestMethod]
        public void ConversionUtils_ConvertsDbValues()
        {
            Assert.AreEqual(0, ConversionUtils.Convert<int>(DBNull.Value));
            Assert.IsNull(ConversionUtils.Convert<string>(null));
            Assert.AreEqual(12L, ConversionUtils.Convert<long>(12m));
            Assert.AreEqual(Mode.On, ConversionUtils.Convert<Mode>(2));
            Assert.AreEqual(1.5, ConversionUtils.Convert<double>("1.5"));
            Assert.AreEqual((int?) 7, ConversionUtils.Convert<int?>(7L));
        }

        [TestMethod]
        public void TimedTrace_CategoryOfSource_LogsOnlyFirstErrorWhileFailing()
        {
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                var source = new object();
                TimedTrace.SetCategoryStatusForSource(source, "Connection", false);
                TimedTrace.WriteException(source, "Connection", new InvalidOperationException("первая"));
                TimedTrace.WriteException(source, "Connection", new InvalidOperationException("вторая"));
                Assert.IsFalse(TimedTrace.GetCategoryStatus(source, "Connection"));

                TimedTrace.SetCategoryStatusForSource(source, "Connection", true);
                TimedTrace.WriteException(source, "Connection", new InvalidOperationException("третья"));
                listener.Flush();

                var text = output.ToString();
                StringAssert.Contains(text, "первая");
                Assert.IsFalse(text.Contains("вторая"));
                StringAssert.Contains(text, "третья");
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        private class Node : ITreeNode
        {
            public readonly List<ITreeNode> Children = new List<ITreeNode>();
            public IEnumerable<ITreeNode> Childs { get { return Children; } }
            public string Name { get; set; }
        }

        [TestMethod]
        public void CheckManager_ParentFollowsItsChildren()
        {
            var root = new Node { Name = "root" };
            var a = new Node { Name = "a" };
            var b = new Node { Name = "b" };
            root.Children.Add(a);
            root.Children.Add(b);
            var manager = new CheckManager();
            var rootNode = (CheckTreeNode) manager.AddWrapper(root, null);
            var aNode = (CheckTreeNode) manager.AddWrapper(a, root);
            var bNode = (CheckTreeNode) manager.AddWrapper(b, root);

            aNode.IsChecked = true;
            Assert.IsNull(rootNode.IsChecked);
            bNode.IsChecked = true;
            Assert.AreEqual(true, rootNode.IsChecked);

            rootNode.IsChecked = false;
            Assert.AreEqual(false, aNode.IsChecked);
            Assert.AreEqual(false, bNode.IsChecked);
            Assert.AreEqual(0, manager.Checked.Count);
        }

        [TestMethod]
        public void IPAddressHlp_ParsesListsAndRejectsBadAddresses()
        {
            CollectionAssert.AreEqual(new[] { "10.0.0.1", "10.0.0.2", "host" },
                new List<string>(IPAddressHlp.ParseAddresses(" 10.0.0.1, 10.0.0.2;host ")));
            Assert.IsTrue(IPAddressHlp.IsLocalAddress("127.0.0.1"));
            Assert.IsTrue(IPAddressHlp.IsLocalAddress(@"localhost\SQLEXPRESS"));
            Assert.IsFalse(IPAddressHlp.IsValidIP("10.1"));
            Assert.ThrowsException<FormatException>(() => IPAddressHlp.CheckAddresses("10.0.0.1, 300.1.1.1"));
        }

        private class LevelDescriptor : BasePropertyDescriptor
        {
            public object Value;
            public LevelDescriptor() : base(typeof(object), "Level", typeof(int), new System.ComponentModel.DefaultValueAttribute(5)) { }
            public override object GetValue(object component) { return Value; }
            public override void SetValue(object component, object value) { Value = value; }
        }

        [TestMethod]
        public void BasePropertyDescriptor_CanResetOnlyAwayFromDefault()
        {
            var descriptor = new LevelDescriptor { Value = 7 };
            Assert.IsTrue(descriptor.CanResetValue(null));
            descriptor.ResetValue(null);
            Assert.AreEqual(5, descriptor.Value);
            Assert.IsFalse(descriptor.CanResetValue(null));
        }

        [TestMethod]
        public void IPSubnetAddress_WrittenWithHostBits_ContainsItsMembers()
        {
            IPSubnetAddress subnet;
            Assert.IsTrue(IPSubnetAddress.TryParse("192.168.1.5/24", out subnet));
            Assert.IsTrue(subnet.ContainsIP("192.168.1.7"));
            Assert.IsTrue(subnet.ContainsIP("192.168.1.5"));
            Assert.IsFalse(subnet.ContainsIP("192.168.2.7"));
        }

        [TestMethod]
        public void ServerEntry_SwitchesToNextEnabledAddress_AndStopsAfterFullCircle()
        {
            var entry = new ServerEntry("srv", "10.0.0.1,10.0.0.2,10.0.0.3", 8085);
            entry.SetAddressEnabled("10.0.0.2", false);
            int? start;
            Assert.AreEqual("10.0.0.1", entry.GetCurrentAddress(out start));

            var server = "10.0.0.1";
            Assert.IsTrue(entry.TryChangeAddress(ref server, start.Value));
            Assert.AreEqual("10.0.0.3", server);
            Assert.IsFalse(entry.TryChangeAddress(ref server, start.Value));
            Assert.AreEqual("10.0.0.3:8085", ServerEntry.GetAddressAndPort(entry.CurrentAddress, entry.TcpChannelPort));
        }

        [TestMethod]
        public void LimitedStreamWriter_StartsFileOverWhenLimitIsReached()
        {
            var file = Path.GetTempFileName();
            try
            {
                using (var writer = new LimitedStreamWriter(file, true, Encoding.ASCII, 16, 100))
                {
                    writer.AutoFlush = true;
                    for (var i = 0; i < 30; i++)
                        writer.Write("line" + i.ToString("00") + "\n");
                }
                var text = File.ReadAllText(file);
                Assert.IsTrue(text.Length <= 100);
                StringAssert.EndsWith(text, "line29\n");
            }
            finally
            {
                File.Delete(file);
            }
        }

        [TestMethod]
        public void IntervalsList_ExcludeSplitsAndEmptiesTheUnreadTime()
        {
            var t0 = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var unread = new IntervalsList(new Interval(t0, t0.AddHours(10)));

            unread.Exclude(new Interval(t0.AddHours(2), t0.AddHours(3)));
            Assert.AreEqual(2, unread.Intervals.Count);
            Assert.IsTrue(unread.Includes(t0.AddHours(1)));
            Assert.IsFalse(unread.Includes(t0.AddHours(2.5)));
            Assert.AreEqual(t0.AddHours(10), unread.End);

            unread.Exclude(new Interval(t0.AddHours(-1), t0.AddHours(11)));
            Assert.IsTrue(unread.IsEmpty);

            var hull = Interval.EmptyInterval;
            hull.Include(t0.AddHours(5));
            hull.Include(new Interval(t0, t0.AddHours(1)));
            Assert.AreEqual(new Interval(t0, t0.AddHours(5)), hull);
            Assert.IsTrue(Interval.EmptyInterval.IsEmptyInterval);
        }

        [TestMethod]
        public void Synchronizer_SplitsLeftsRightsAndPairs()
        {
            var typed = Synchronizer.Synchronize(new[] { 1, 2, 3 }, new[] { "3", "4", "1" }, (i, s) => i.ToString() == s);
            CollectionAssert.AreEqual(new[] { 2 }, typed.Lefts);
            CollectionAssert.AreEqual(new[] { "4" }, typed.Rights);
            Assert.AreEqual(2, typed.Boths.Count);

            var comparer = Comparer<int>.Default;
            var fast = Synchronizer.SynchronizeFast(new[] { 5, 1, 3 }, new[] { 3, 4, 5 }, comparer, comparer, comparer);
            CollectionAssert.AreEqual(new object[] { 1 }, fast.Lefts);
            CollectionAssert.AreEqual(new object[] { 4 }, fast.Rights);
            CollectionAssert.AreEqual(new object[] { 3, 5 }, fast.PairBoths.ConvertAll(p => p.First));
        }
    }
}
