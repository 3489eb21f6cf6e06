using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcHdaPipe;
using TestSupport;
using SelbeLia.Protocols.OpcHda.Client.Common;
using SelbeLia.Protocols.OpcHda.Client.DT.Settings;
using SelbeLia.Protocols.OpcHda.Client.DT.ViewModels;
using SelbeLia.Protocols.OpcHda.UI;

namespace SelbeLia.Protocols.OpcHda.Tests
{
    /// <summary>
    /// The OPC HDA protocol item of the shipped type (034's Config/Types/SelbeLiaProtocolsOpcHda.xml): server chosen
    /// through the selection view model, then browsed through OpcHdaPipe's service in-process against the stand-in
    /// OPC server (stubs/OpcNetApi/StandIn). The editor controls and CheckedTreeView are WPF and do not run under Mono.
    /// </summary>
    [TestClass]
    public class OpcHdaProtocolTests
    {
        private const string Url = "opchda://localhost/SelbeLia.StandIn.1";

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(90);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        /// <summary>
        /// The protocol item in a new project's node and its adapter as the editor gets it (GetEditor sets HostItem)
        /// </summary>
        private static Client.Common.OpcHda NewProtocol(out ProjectInstance project)
        {
            string folder;
            project = TypesEnvironment.CreateProject("opchda-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.OpcHda"));
            var protocol = (Client.Common.OpcHda)VisualContainerService.GetProgramEditor(item);
            protocol.HostItem = item;
            return protocol;
        }

        private static void Select(Client.Common.OpcHda protocol, string url)
        {
            var select = new SelectServerControlViewModel();
            select.Init(protocol);
            select.EndPoint = url;
            select.SelectCommand.Execute(null);
        }

        [TestMethod]
        public void SelectServer_ThenBrowse_GivesStandInTree()
        {
            ProjectInstance project;
            var protocol = NewProtocol(out project);
            var select = new SelectServerControlViewModel();
            var completed = false;
            select.SelectionOfCompleted += () => completed = true;
            select.Init(protocol);
            select.EndPoint = Url;

            select.SelectCommand.Execute(null);

            Assert.IsTrue(completed);
            Assert.AreEqual(Url, protocol.EndPoint);
            var roots = protocol.GetServerSpace().ToList();
            CollectionAssert.AreEqual(new[] { "Boiler", "Status" }, roots.Select(n => n.Name).ToArray());
            var speed = (ItemTreeNodeHdaBrowseElementWcf)roots[0].Childs[2].Childs[1];
            Assert.AreEqual("Boiler.Pump.Speed.Rpm", speed.ItemName);
            project.Dispose();
        }

        [TestMethod]
        public void SelectedServer_IsTheNextEditorsAndTheReopenedProjects()
        {
            ProjectInstance project;
            var protocol = NewProtocol(out project);
            var item = protocol.HostItem;

            Select(protocol, Url);

            Assert.AreEqual(Url, new Client.Common.OpcHda { HostItem = item }.EndPoint);
            Assert.IsInstanceOfType(project.GetService<IOpcHdaProtocolUiService>(), typeof(OpcHdaProtocolUiService));
            var store = project.StoreProjectService;
            store.SaveProject();
            project.Dispose();
            var reopened = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            reopened.Location = store.Location;
            var loaded = reopened.OpenProject();
            var loadedItem = loaded.RootItem.FindChildByRefName("SystemRoot").Childs.Single().Childs.Single(c => c.ItemType.TypeName == "SelbeLia.Protocols.OpcHda");
            Assert.AreEqual(Url, new Client.Common.OpcHda { HostItem = loadedItem }.EndPoint);
            loaded.Dispose();
        }

        [TestMethod]
        public void ChangedServer_IsBrowsed()
        {
            ProjectInstance project;
            var protocol = NewProtocol(out project);
            Select(protocol, Url);
            protocol.GetServerSpace().ToList();

            Select(protocol, "opchda://localhost/SelbeLia.StandIn.2");

            CollectionAssert.AreEqual(new[] { "Flow" }, protocol.GetServerSpace().Select(n => n.Name).ToArray());
            project.Dispose();
        }
    }
}
