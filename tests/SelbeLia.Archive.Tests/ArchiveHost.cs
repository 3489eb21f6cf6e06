using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RuntimeHost.StandIn;
using SelbeLia.Archive.Events;
using SelbeLia.Archive.Events.Settings;
using SelbeLia.Common;
using SelbeLia.DB;
using SelbeLia.DB.Instances;
using SelbeLia.DB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Settings;
using SelbeLiaLib;

namespace SelbeLia.Archive.Tests
{
    /// <summary>
    /// The archives as the runtime joins them: the host starts the support layer (SelbeLiaHlp, the DB
    /// and archive initializers), opens a project whose services holder gets the drivers service and
    /// the archive servers, and puts a Firebird DB connector (the connector's default server and user,
    /// a database file under /tmp) and an object whose events and data go to that connector into the
    /// system tree, and runs the project (HostRuntime) for the tests.
    /// </summary>
    [TestClass]
    public static class ArchiveHost
    {
        public static HostApplication Application { get; private set; }
        public static HostProject Project { get; private set; }
        public static IProjectHlp ProjectHlp { get; private set; }
        public static HostTreeItem Computer { get; private set; }
        public static HostTreeItem Connector { get; private set; }
        public static HostTreeItem Object { get; private set; }
        public static HostTreeItem Flow { get; private set; }
        public static HostTreeItem OtherConnector { get; private set; }

        private static string _database;

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            Application = new HostApplication();
            SelbeLiaHlp.InitInstance(Application);
            SelbeLiaCommonInitializer.Initialize();
            global::FB.FBInitializer.Initialize();
            SelbeLiaDBInitializer.Initialize();
            SelbeLiaArchiveInitializer.Initialize();
            Project = Application.OpenProject("ArchiveTest", Path.Combine(Path.GetTempPath(), "SelbeLia.Archive.Tests"));
            ((IServicesHolder)Project.ProjectHlp).InitServicesHolder(Project);
            ProjectHlp = (IProjectHlp)Project.ProjectHlp;

            Computer = Project.AddComputer("Компьютер1");
            _database = Path.Combine(Path.GetTempPath(), "selbelia_archive_" + Guid.NewGuid().ToString("N") + ".fdb");
            Connector = AddConnector(Computer, _database);
            // a second computer's archive connector (its file is never created: see the licence gate test)
            OtherConnector = AddConnector(Project.AddComputer("Компьютер2"), Path.Combine(Path.GetTempPath(), "selbelia_archive_other.fdb"));

            // an object of the runtime computer whose events and values go to the connector
            Object = Computer.AddChild("Насосная", TreeItemType.Object, EObjectType.otFolder);
            Object.SetProperty((int)CatID.Archives, (int)PropID.Archives.EventArchiveProviderId, Connector.Id);
            Object.SetProperty((int)CatID.Archives, (int)PropID.Archives.ArchiveProviderId, Connector.Id);
            // a pin of the object (a double) that archives its own values
            Flow = Object.AddPin("Расход", 5);
            Flow.SetProperty((int)CatID.General, 6, true);

            // events are kept two hours, cleaned on each cleaner tick, and the event data table's limit
            // is far below one row, so each tick also removes the two oldest rows
            var eventSettings = EventArchiveSettings.New(ProjectHlp);
            var provider = (DBProviderSettings)eventSettings.GetProviderSettingsBy(Connector.Id);
            provider.DataDepth = TimeSpan.FromHours(2);
            provider.CleaningPeriod = TimeSpan.FromMilliseconds(1);
            provider.MaxDataSpaceUsed = 0.001;
            provider.MaxDataRowToCleanByOneTime = 2;
            provider.SpaceCheckPeriod = TimeSpan.FromMilliseconds(1);
            eventSettings.Save();

            HostRuntime.Start(Project);
            // the event cleaning cycle ticks once at the start and then once a minute: the tests run between
            var events = ProjectHlp.GetService<EventServer>();
            WaitFor(() => events.GetProvider(Connector.Id)?.Cleaner?.Statistic.DataByTime.CountAll > 0, "the first cleaning tick");
        }

        private static HostTreeItem AddConnector(HostTreeItem computer, string database)
        {
            var type = new DbConnectorType { TypeID = "Firebird", InstanceClass = typeof(FirebirdInstance).FullName + ", SelbeLia.DB" };
            var hostObject = (DbConnectorHostObject)type.CreateHostObject();
            ((FirebirdInstance)hostObject.DbInstance).Database = database;
            var connector = computer.AddObject("Архив", hostObject, TreeItemType.Object, EObjectType.otDBConnector);
            var settings = ((DBConnectorHlp)ITreeObjectHlp.CreateHlp(connector)).Settings;
            settings.UseForArchiving = true;
            settings.UseForEventArchiving = true;
            settings.Save();
            return connector;
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            HostRuntime.Stop(Project);
            if (File.Exists(_database))
                File.Delete(_database);
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(30))
                    Assert.Fail("timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }
    }
}
