using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.OPCHDA;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcRcw.Hda;
using RuntimeHost.StandIn;
using SelbeLia.Archive.Aggregates;
using SelbeLia.Archive.Data;
using SelbeLia.Archive.Data.Adapters;
using SelbeLia.Archive.Data.Aggregates;
using SelbeLia.Archive.Data.Filters;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace SelbeLia.Archive.Tests
{
    /// <summary>
    /// The data archive on Firebird: the project's DataServer writes the values of an archived item in
    /// runtime (its provider stores them from the cache), and a DataServer in standalone mode
    /// (DataServer(projectName, rtMode: false)) reads them back from the database into its cache,
    /// raw and interpolated; the OPC HDA interfaces of an object's data archive; and the data server
    /// service that the runtime asks the project for by name.
    /// </summary>
    [TestClass]
    public class DataArchiveTests
    {
        private static readonly DateTime T0 = new DateTime(DateTime.UtcNow.AddHours(-1).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);

        [TestMethod]
        public void ValuesWrittenInRuntimeAreReadBackInStandaloneModeRawAndInterpolated()
        {
            var runtimeServer = ArchiveHost.ProjectHlp.GetService<DataServer>();
            IArchiveItemHandle item = runtimeServer.CreateItemHandle(ITreeObjectHlp.CreateHlp(ArchiveHost.Object), "Давление", 1001, typeof(double), 0);
            // 0, 10, 20, 30 at one-second steps
            runtimeServer.Write(item, Enumerable.Range(0, 4).Select(i => new PinValue((double)(i * 10), PinQuality.Good, T0.AddSeconds(i))).ToArray());
            ArchiveHost.WaitFor(() => runtimeServer.MemoryCache[item].Statistic.ValuesCount >= 4, "the values stored by the provider");

            var server = new DataServer(ArchiveHost.ProjectHlp.DisplayName, false);
            var request = new DataRequest(new Interval(T0, T0.AddSeconds(3)), false, new[] { item });
            if (!server.AddRequest("raw", request))
                Assert.IsTrue(request.WaitCompleted(TimeSpan.FromSeconds(30)));
            PinValue[] values = server.ReadFromCache(request)[0].Values;
            CollectionAssert.AreEqual(new[] { 0.0, 10.0, 20.0, 30.0 }, values.Select(v => Convert.ToDouble(v.Value)).ToArray());

            // two 1.5 s intervals: the values interpolated at their ends, from the cache layer the raw read filled
            var processed = new AggregatesRequest(new Interval(T0, T0.AddSeconds(3)), new[] { item },
                new[] { AggregateType.Interpolation }, TimeSpan.FromSeconds(1.5));
            Assert.IsTrue(server.AddRequest("processed", processed));
            PinValue[] interpolated = server.ReadFromCache(processed)[0].Values;
            Assert.AreEqual(15.0, Convert.ToDouble(interpolated[0].Value), 1e-3);
            Assert.AreEqual(30.0, Convert.ToDouble(interpolated[1].Value), 1e-3);
        }

        private static OPCHDA_TIME Time(DateTime time)
        {
            var ft = SelbeLiaConversions.DateTimeUtcToFILETIME(time);
            return new OPCHDA_TIME { ftTime = new OPCHDA_FILETIME { dwLowDateTime = (int)ft.dwLowDateTime, dwHighDateTime = (int)ft.dwHighDateTime } };
        }

        private static object[] Values(IntPtr items)
        {
            var item = (OPCHDA_ITEM)Marshal.PtrToStructure(items, typeof(OPCHDA_ITEM));
            return Enumerable.Range(0, item.dwCount)
                .Select(i => ((VARIANT)Marshal.PtrToStructure(item.pvDataValues + i * VARIANT.StructSize, typeof(VARIANT))).ToObject()).ToArray();
        }

        [TestMethod]
        public void OpcHdaReadsAPinsArchivedValuesRawAndAsAnAverage()
        {
            // the runtime hands the object's data archive its tree item and writes the pin's values into it
            var archive = new ComToNetDataArchive();
            ((IArchiveCommon)archive).ObjectItem = ArchiveHost.Object;
            for (int i = 0; i < 4; i++)
            {
                object value = (double)(i * 10);
                ((IDataArchive)archive).WriteValue(ArchiveHost.Flow.Id, SelbeLiaConversions.DateTimeUtcToFILETIME(T0.AddSeconds(i)), ref value, PinQuality.Good.Code, 0);
            }

            ((IOPCHDA_Server)archive).GetItemHandles(1, new[] { "Расход" }, new[] { 1 }, out IntPtr handles, out IntPtr errors);
            int[] server = { Marshal.ReadInt32(handles) };
            OPCHDA_TIME start = Time(T0), end = Time(T0.AddSeconds(3));
            ((IOPCHDA_SyncRead)archive).ReadRaw(ref start, ref end, 0, 0, 1, server, out IntPtr raw, out errors);
            CollectionAssert.AreEqual(new object[] { 0.0, 10.0, 20.0, 30.0 }, Values(raw));

            // a zero resample interval: one interval over the whole range
            ((IOPCHDA_SyncRead)archive).ReadProcessed(ref start, ref end, new OPCHDA_FILETIME(), 1, server,
                new[] { (int)OPCHDA_AGGREGATE.OPCHDA_AVERAGE }, out IntPtr processed, out errors);
            CollectionAssert.AreEqual(new object[] { 15.0 }, Values(processed));

            // a 1.5 s resample interval: the first interval's average is (0 + 10) / 2
            var interval = new OPCHDA_FILETIME { dwLowDateTime = (int)TimeSpan.FromSeconds(1.5).Ticks };
            ((IOPCHDA_SyncRead)archive).ReadProcessed(ref start, ref end, interval, 1, server,
                new[] { (int)OPCHDA_AGGREGATE.OPCHDA_AVERAGE }, out processed, out errors);
            CollectionAssert.AreEqual(new object[] { 5.0 }, Values(processed));
        }

        [TestMethod]
        public void ADateValueOfAPinIsArchivedAsItsOleAutomationNumber()
        {
            // the runtime writes a date pin's value into the object's data archive
            HostTreeItem pin = ArchiveHost.Object.AddPin("Время пуска", 7);
            pin.SetProperty((int)SelbeLia.Common.CatID.General, 6, true);
            var archive = new ComToNetDataArchive();
            ((IArchiveCommon)archive).ObjectItem = ArchiveHost.Object;
            object value = new DateTime(2024, 5, 1, 8, 30, 0);
            ((IDataArchive)archive).WriteValue(pin.Id, SelbeLiaConversions.DateTimeUtcToFILETIME(T0.AddMinutes(10)), ref value, PinQuality.Good.Code, 0);

            ((IOPCHDA_Server)archive).GetItemHandles(1, new[] { "Время пуска" }, new[] { 1 }, out IntPtr handles, out IntPtr errors);
            OPCHDA_TIME start = Time(T0.AddMinutes(10)), end = Time(T0.AddMinutes(11));
            ((IOPCHDA_SyncRead)archive).ReadRaw(ref start, ref end, 0, 0, 1, new[] { Marshal.ReadInt32(handles) }, out IntPtr raw, out errors);
            CollectionAssert.AreEqual(new object[] { new DateTime(2024, 5, 1, 8, 30, 0).ToOADate() }, Values(raw));
        }

        [TestMethod]
        public void FirstAndLastValueOfASingleValueOutsideTheIntervalIsThatValue()
        {
            // one value before the interval (first value) and one after it (last value), the bounds included
            DateTime start = T0, end = T0.AddSeconds(10);
            var first = (PinValue)new Algorithms().GetWorkUpHandler(AggregateType.FirstValue)
                .Invoke(new[] { new PinValue(7.0, PinQuality.Good, T0.AddSeconds(-5)) }.ToList(), ref start, ref end, null, new ProcessingSettings());
            Assert.AreEqual(7.0, first.Value);
            var last = (PinValue)new Algorithms().GetWorkUpHandler(AggregateType.LastValue)
                .Invoke(new[] { new PinValue(8.0, PinQuality.Good, T0.AddSeconds(15)) }.ToList(), ref start, ref end, null, new ProcessingSettings());
            Assert.AreEqual(8.0, last.Value);
        }

        [TestMethod]
        public void AnAverageWithUserSettingsForBadValuesOnlyTakesTheDefaultsForGoodValues()
        {
            // the user ignores bad values and sets nothing for good ones
            DateTime start = T0, end = T0.AddSeconds(2);
            var settings = new ProcessingSettings(AggregateType.Average, false,
                new List<ProcessingSetting> { new ProcessingSetting(0x0000, IgnoreValues.Yes, ResultQualityType.Good) });
            var average = (PinValue)new Algorithms().GetWorkUpHandler(AggregateType.Average)
                .Invoke(new[] { new PinValue(10.0, PinQuality.Good, T0), new PinValue(20.0, PinQuality.Good, T0.AddSeconds(2)) }.ToList(),
                    ref start, ref end, null, settings);
            Assert.AreEqual(15.0, Convert.ToDouble(average.Value), 1e-6);
        }

        [TestMethod]
        public void ARuntimeArchiveConfigSavedToStorageIsLoadedBack()
        {
            var computer = (ITreeItemHlp)ITreeObjectHlp.CreateHlp(ArchiveHost.Computer);
            var config = new RTArchiveConfig(computer);
            config.SetItemConfig(ArchiveHost.Flow.Id, new RTArchiveItemConfig { ItemID = ArchiveHost.Flow.Id, Deadband = 0.5 });
            config.SaveToStorage();

            var loaded = (RTArchiveConfig)ArchiveHost.ProjectHlp.GetService<DataServer>().LoadRTArchiveConfig(computer);
            Assert.AreEqual(0.5, loaded.GetItemConfig(ArchiveHost.Flow.Id)?.Deadband);
        }

        [TestMethod]
        public void AResamplingLayerKeepsThePeriodsFirstValueWhenTheValueDoesNotChange()
        {
            // a level-2 resampling filter over one minute gets the same value three times
            var filter = new PeriodLayerFilter(TimeSpan.FromMinutes(1));
            filter.Write(Enumerable.Range(0, 3).Select(i => new PinValue(5.0, PinQuality.Good, T0.AddSeconds(i * 10))).ToArray(), 0);
            filter.Flush();
            CollectionAssert.AreEqual(new[] { T0, T0.AddSeconds(20) }, filter.GetValuesToWrite(true).Select(v => v.Time).ToArray());
        }

        [TestMethod]
        public void AnIntegralLayerWritesThePeriodsAverageWhenTheLastSessionValueArrives()
        {
            // the runtime stops: the cache layer writes the last value again, flagged as the last session's
            var filter = new IntegralLayerFilter(TimeSpan.FromMinutes(1));
            filter.Write(new[] { new PinValue(10.0, PinQuality.Good, T0),
                new PinValue(10.0, PinQuality.Good.Code | (uint)MSQualityBits.LastSessionValue, T0.AddSeconds(30)) }, 0);
            filter.Flush();
            PinValue[] written = filter.GetValuesToWrite(true);
            Assert.AreEqual(1, written.Length);
            Assert.AreEqual(T0.AddMinutes(1), written[0].Time);
            Assert.AreEqual(10.0, Convert.ToDouble(written[0].Value), 1e-6);
        }

        [TestMethod]
        public void TheFileArchivesTotalLimitWithSubobjectsLeavesOutASubobjectWithoutArchiving()
        {
            // an object in the file archive (10 MB) and a subobject (5 MB) whose archiving is turned off
            HostTreeItem store = ArchiveHost.Computer.AddChild("Склад", TreeItemType.Object, EObjectType.otFolder);
            store.SetProperty((int)SelbeLia.Common.CatID.Archives, (int)SelbeLia.Common.PropID.Archives.ArchiveProviderId, -1);
            store.SetProperty((int)SelbeLia.Common.CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxSize, 10);
            HostTreeItem reserve = store.AddChild("Резерв", TreeItemType.Object, EObjectType.otFolder);
            reserve.SetProperty((int)SelbeLia.Common.CatID.Archives, (int)SelbeLia.Common.PropID.Archives.ArchiveProviderId, 0);
            reserve.SetProperty((int)SelbeLia.Common.CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxSize, 5);

            // the object's archive page with the file archive chosen and its subobjects included
            var file = (COMFileDataProviderObjectSettings)DataArchiveSystemSettings.FromProject(ArchiveHost.ProjectHlp).Providers
                .Single(p => p.Id == -1).CreateObjectSettings((ITreeItemHlp)ITreeObjectHlp.CreateHlp(store));
            file.IncludeSubItems = true;
            Assert.AreEqual(10.0, file.MaxObjectTotalSize);
        }

        [TestMethod]
        public void TheRuntimeGetsThePinsArchiveSourceFromTheDataServerServiceByName()
        {
            // the runtime asks the project's services holder for the service by name and queries IDataServerService
            var service = (IDataServerService)((IServicesHolder)ArchiveHost.ProjectHlp).GetService(typeof(ComDataServerService).AssemblyQualifiedName);
            Assert.AreSame(ArchiveHost.Flow, service.GetArchiveItemSource(ArchiveHost.Flow));
        }

        [TestMethod]
        public void WithoutTheArchiveServerOptionOnlyTheRuntimeComputersConnectorsArchive()
        {
            // no vvtimer: the archive server/client option is absent, so the runtime takes the connectors
            // under its own computer only, not the whole system tree's
            Assert.IsFalse(SelbeLia.Config.ProgramFeatures.UseArchiveServerOrClient);
            var data = ArchiveHost.ProjectHlp.GetService<DataServer>();
            var events = ArchiveHost.ProjectHlp.GetService<Events.EventServer>();
            Assert.IsNotNull(data.GetProviderByID(ArchiveHost.Connector.Id));
            Assert.IsNull(data.GetProviderByID(ArchiveHost.OtherConnector.Id));
            CollectionAssert.AreEqual(new[] { ArchiveHost.Connector.Id }, events.Connectors.Select(c => c.ID).ToArray());
        }
    }
}
