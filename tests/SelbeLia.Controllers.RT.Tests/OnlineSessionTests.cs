using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using ControllerStandIn;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
using SelbeLia.Controllers.RT.Commands;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Controllers.RT.Tests
{
    /// <summary>
    /// The node's online session as the IDE starts it, against the controller stand-in (stubs/ControllerStandIn) on
    /// this machine, which refuses the protection check. The node keeps its Tasks: its MainTask's Lua loads in the stand-in
    /// Lua host (stubs/NLua), which gives the controller runtime's class and init; the runtime's SUBSCRIPTION library is
    /// not in the tree, so no value is subscribed or decoded.
    /// The IDE's UI service does not load under Mono, so the system messages are not followed (the session's handlers
    /// of the driver state need it: without it the first reply's handling stops after the protection refusal).
    /// </summary>
    [TestClass]
    public class OnlineSessionTests
    {
        /// <summary>
        /// The IDE's UI service for the node's stop: messages are dropped. A class can't implement IUIService under
        /// Mono (a WPF type in a signature), so the calls come through a proxy.
        /// </summary>
        private class SilentUI : RealProxy
        {
            public SilentUI() : base(typeof(IUIService)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(290);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        [TestMethod, Timeout(180000)]
        public void TheSessionReachesTheNodeAndTheProtectionCheckRefusesTheLoad()
        {
            var folder = Path.Combine(Path.GetTempPath(), "online-session-tests-" + Path.GetRandomFileName());
            var store = TypesEnvironment.NewFirebirdStore(folder, "Plant");
            var project = store.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);
            // the node as the editor makes it, with its MainTask, which runs an ST program made in it
            var controller = AddMenu.Add(project.RootItem.FindChildByRefName("SystemRoot"), "Узел Стандартный");
            // neither the menu nor the property panel gives the node's subtype (the driver reads it as its type id) or its
            // upper-level protocol: a library's controller types do, which are not in the tree, so the test sets both, as 019's TestBase does
            controller.SetProperty(CommonProperties.SubTypeName, "WIN32");
            var program = AddMenu.Add(AddMenu.Add(controller, "Программы"), "Программа ST");
            AddMenu.Add(program.FindChildByRefName("Declarations"), "Локальная переменная").GetService<ValueTypeService>().ValueTypeString = "INT";
            program.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "Локальная_переменная_1 := Локальная_переменная_1 + 1;");
            // the node's upper-level Ethernet protocol, in its «Протоколы» made from the menu, whose period the built configuration takes as the read period
            var protocol = AddMenu.Add(controller, "Протоколы").ManagementService.InsertChild(SelbeLiaTypes.Protocol, "EthernetUpperLevel", "EthernetUpperLevel");
            protocol.SetProperty(CommonProperties.InstanceTypeName, "SelbeLia.Controllers.Adapters.Protocols.ProtocolUpLevelEthernet, SelbeLia.Controllers");
            protocol.SetProperty(SelbeLiaProperties.ParentCategory, "System");
            protocol.SetProperty(TypesManager.Instance.GetPropertyType("SelbeLia.Task.Period"), 100);
            var manager = controller.GetService<ControllerManagerService>();
            var projectManager = project.GetService<ProjectManagerService>();

            // The IDE's start with the editor's RT-log setting on: the project goes to Start, then the node's start
            // command runs StartDriver, which builds and saves the configuration (with the tasks' XML dump under temp).
            LoggingService.EnableRTLog = true;
            projectManager.ProjectMode = ProjectModes.Start;
            Assert.IsTrue(manager.CanExecuteCommand("StartControllerWithLoad", null));
            manager.StartDriver(projectManager.ProjectSession, false, true);
            var configFolder = Path.GetDirectoryName(manager.ConfigurationService.FolderPath);
            var session = manager.Session;
            Assert.IsNotNull(session, string.Join("; ", manager.ConfigurationService.Errors.Select(e => e.Message)));
            StringAssert.Contains(File.ReadAllText(Path.Combine(manager.ConfigurationService.FolderPath, "temp", "plc.xml")), "TaskConfig");
            // the session loaded the MainTask's Lua, which runs the program
            StringAssert.Contains(manager.ConfigurationService.Config.POUTaskConfigs.Values.Single().ConfigCreator.TranslatedLUACode, "self._Lokalnaya_peremennaya_1+1");
            Assert.IsTrue(projectManager.ProjectSession.HasActiveSessions());

            // The driver checks the connection at the instance's remote port on this machine; the stand-in's
            // protection answer is refused, so nothing is loaded, no subscription is made and the IDE's load
            // command stays off.
            using (var device = new StandInController(manager.Configuration.Instance.UDPRemotePort))
            {
                var driver = session.RedundancyManager.MainDriver;
                Assert.IsTrue(Utils.WaitForCondition(() => device.FramesReceived > 0 && !driver.State.ProtectionIsOK, TimeSpan.FromSeconds(30)));
                Thread.Sleep(500);
                Assert.IsFalse(driver.State.StateIsOK);
                Assert.AreNotEqual(global::Controllers.RT.ControllerLoadingState.Ready, driver.State.LoadingState);
                Assert.IsFalse(manager.ExecutingLoadCommand);
                Assert.IsNull(session.SubscribeControlDriver.SubscribeId);
                Assert.IsFalse(manager.CanExecuteCommand("DownloadControllerConfig", null));

                // an archive items request keeps to the controller's context size: header (4), count (2), the first
                // item's task byte and definition, CRC (4 kept); the second item lacks one byte and is left out whole
                var entries = new[] { 1, 2 }.Select(id => new ItemSubscribtionEntry { ItemDef = new SubscribeItemDef(id, 1, "Value"), Hash = id }).ToArray();
                var defLength = session.SubscribeControlDriver.ComplexDataExchangeProtocol.GetItemDefCommandBytes(entries[0].ItemDef, 1).Length;
                var maxContextSize = driver.Manager.Ability.MaxContextSize;
                driver.Manager.Ability.MaxContextSize = 6 + 1 + defLength + 4 + defLength;
                var command = new GetArchiveItemsCommand(session, driver, entries);
                driver.Manager.Ability.MaxContextSize = maxContextSize;
                Assert.AreEqual(1, command.Entries.Count);
                Assert.AreEqual(6 + 1 + defLength + 2, command.RequestMessage.Length);

                SystemServices.Instance.AddService(typeof(IUIService), new SilentUI().GetTransparentProxy());
                manager.ExecuteCommand("StopController", null);
                Assert.IsNull(manager.Session);
                Assert.IsFalse(projectManager.ProjectSession.HasActiveSessions());
            }
            LoggingService.EnableRTLog = false;
            projectManager.ProjectMode = ProjectModes.Stop;
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(configFolder, true);
        }
    }
}
