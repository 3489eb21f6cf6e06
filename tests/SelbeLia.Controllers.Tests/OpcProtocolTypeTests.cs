using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
using OpcDaPipe;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;
using SelbeLia.Controllers.UI.Services.Protocols.OPCUAProtocolUI;
using SelbeLia.Controllers.UI.Services.Protocols.OpcDaProtocolUI;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The OPC UA and OPC DA protocol items as the program registers them: 029's Config/Types/SelbeLiaControllersUI.xml
    /// beside the other parts' type files. The editors' controls are WPF and don't run under Mono; the checked tree's
    /// nodes (022's CheckedTreeData) load over the PresentationCore stand-in.
    /// </summary>
    [TestClass]
    public class OpcProtocolTypeTests
    {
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

        [TestMethod]
        public void ProtocolOfShippedType_KeepsItsConnectionSettingsAndFindsItsEditorService()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("opcua-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.OpcUa"));
            var protocol = (OpcUaProtocol)VisualContainerService.GetProgramEditor(item);
            protocol.HostItem = item;

            protocol.SetEndPoint("opc.tcp://localhost:4840/SelbeLia.StandIn");
            protocol.SetUsername("operator");
            protocol.SetPassword("secret");
            AdapterUtils.SetSettingValue(item, "MessageSecurityMode", OpcUaMessageSecurityMode.SignAndEncrypt, true);
            var next = new OpcUaProtocol { HostItem = item };
            var client = next.ClientInstance;
            client.UpdateOpcUaConnections(next.GetEndPoint());

            Assert.AreEqual("opc.tcp://localhost:4840/SelbeLia.StandIn", client.AutenticationCredentials.EndPoint);
            Assert.AreEqual("operator", client.AutenticationCredentials.UserName);
            Assert.AreEqual("secret", client.AutenticationCredentials.Password);
            Assert.AreEqual(OpcUaAutenticationMode.UserName, client.AutenticationCredentials.AutenticationMode);
            Assert.AreEqual(OpcUaMessageSecurityMode.SignAndEncrypt, client.AutenticationCredentials.MessageSecurityMode);
            Assert.IsInstanceOfType(project.GetService<IOPCUAProtocolUIService>(), typeof(OPCUAProtocolUIService));
            project.Dispose();
        }

        [TestMethod]
        public void OpcDaTicks_MakeTheItemsChannelsUnderTheProtocolAndUnticksDeleteThem()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("opcda-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.OpcDa"));
            var protocol = (OpcDaProtocol)VisualContainerService.GetProgramEditor(item);
            protocol.HostItem = item;
            protocol.SetEndPoint("opcda://localhost/SelbeLia.StandIn.1");
            var tree = Browse(protocol);
            var pump = tree.Trees.Single(t => t.Name == "Boiler").AllChilds.Single(c => c.Name == "Pump");

            // the editor's ticks: each raises the control's Checked, on which the UI service inserts the tree's leaves
            pump.GroupSelected = true;
            protocol.InsertIntoProject(tree.TreeItems);
            tree.Trees.Single(t => t.Name == "Status").GroupSelected = true;
            protocol.InsertIntoProject(tree.TreeItems);

            var pumpGroup = item.FindChildByDisplayName("Boiler").FindChildByDisplayName("Pump");
            CollectionAssert.AreEqual(new[] { "Running", "Speed_Rpm" }, pumpGroup.Childs.Select(c => c.DisplayName).ToArray());
            Assert.IsTrue(pumpGroup.Childs[1].ItemType.Is(SelbeLiaTypes.Channel));
            Assert.AreEqual("Boiler.Pump.Speed.Rpm", AdapterUtils.GetSettingValue(pumpGroup.Childs[1], "NodeId", ""));
            Assert.AreEqual("Status", AdapterUtils.GetSettingValue(item.FindChildByDisplayName("Status"), "NodeId", ""));
            // the editor connected again shows the project's channels ticked
            var again = Browse(protocol);
            protocol.UpdateServerFromProject(again.Trees);
            CollectionAssert.AreEqual(new[] { "Running", "Speed.Rpm", "Status" }, again.TreeItems.Where(c => c.Selected).Select(c => c.Name).ToArray());

            // unticks (the control's Uncheked): the channel goes, and with the last one its emptied groups
            pump.AllChilds[0].GroupSelected = false;
            protocol.DeleteFromProject(tree.Trees);
            CollectionAssert.AreEqual(new[] { "Speed_Rpm" }, pumpGroup.Childs.Select(c => c.DisplayName).ToArray());
            pump.AllChilds[1].GroupSelected = false;
            protocol.DeleteFromProject(tree.Trees);
            Assert.IsNull(item.FindChildByDisplayName("Boiler"));
            Assert.IsNotNull(item.FindChildByDisplayName("Status"));
            Assert.IsInstanceOfType(project.GetService<IOpcDaProtocolUiService>(), typeof(OpcDaProtocolUIService));
            project.Dispose();
        }

        /// <summary>
        /// The server's tree as the editor's ConnectToServer fills its CheckedTreeView (a WPF control, here its AddTree's
        /// part): the server browsed through OpcDaPipe at the protocol's end point.
        /// </summary>
        private static ServerTree Browse(OpcDaProtocol protocol)
        {
            var service = new OpcDaService();
            service.Connect(protocol.GetEndPoint());
            var tree = new ServerTree();
            foreach (ITreeViewElement root in service.GetServiceSpace())
            {
                var data = new CheckedTreeData(tree, null, root);
                tree.Trees.Add(data);
                tree.AddLeaves(data);
            }
            return tree;
        }

        /// <summary>
        /// The tree's owner as the editor's CheckedTreeView is when unfiltered: the roots and the flat list of leaves.
        /// </summary>
        private class ServerTree : ICheckedTreeOwner
        {
            public CheckedTreeDataCollection Trees { get; } = new CheckedTreeDataCollection();
            public CheckedTreeDataCollection TreeItems { get; set; } = new CheckedTreeDataCollection();
            public ITreeViewElementCollection TreeSelectedItems { get; set; } = new ITreeViewElementCollection();
            public string Filter => "";
            public bool SelectRoots => false;
            public bool ShowAll => false;
            public void BeginUpdate(CheckedTreeData sender) { }
            public void EndUpdate(CheckedTreeData sender) { }
            public bool CanDisplay(ITreeViewElement element) => true;
            public bool? ContainsInFilter(CheckedTreeData data, string filter) => true;

            public void AddLeaves(CheckedTreeData data)
            {
                if (data.AllChilds.Count == 0)
                    TreeItems.Add(data);
                data.AllChilds.ForEach(AddLeaves);
            }
        }
    }
}
