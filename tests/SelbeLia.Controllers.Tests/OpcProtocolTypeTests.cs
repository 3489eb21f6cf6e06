using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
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
    /// beside the other parts' type files. The editors' controls are WPF and don't run under Mono.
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
            AdapterUtils.SetSettingValue(item, "MessageSecurityMode", OpcUaMessageSecurityMode.SignAndEncrypt, true);
            var next = new OpcUaProtocol { HostItem = item };
            var client = next.ClientInstance;
            client.UpdateOpcUaConnections(next.GetEndPoint());

            Assert.AreEqual("opc.tcp://localhost:4840/SelbeLia.StandIn", client.AutenticationCredentials.EndPoint);
            Assert.AreEqual("operator", client.AutenticationCredentials.UserName);
            Assert.AreEqual(OpcUaAutenticationMode.UserName, client.AutenticationCredentials.AutenticationMode);
            Assert.AreEqual(OpcUaMessageSecurityMode.SignAndEncrypt, client.AutenticationCredentials.MessageSecurityMode);
            Assert.IsInstanceOfType(project.GetService<IOPCUAProtocolUIService>(), typeof(OPCUAProtocolUIService));
            project.Dispose();
        }

        [TestMethod]
        public void OpcDaProtocolOfShippedType_KeepsItsServerWhichItsEditorBrowsesAndFindsItsEditorService()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("opcda-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.OpcDa"));
            var protocol = (OpcDaProtocol)VisualContainerService.GetProgramEditor(item);
            protocol.HostItem = item;

            protocol.SetEndPoint("opcda://localhost/SelbeLia.StandIn.1");
            // the editor's ConnectToServer (WPF) browses the server the item keeps, through OpcDaPipe
            var service = new OpcDaService();
            service.Connect(new OpcDaProtocol { HostItem = item }.GetEndPoint());

            CollectionAssert.AreEqual(new[] { "Boiler", "Status" }, service.GetServiceSpace().Select(n => n.Name).ToArray());
            Assert.IsInstanceOfType(project.GetService<IOpcDaProtocolUiService>(), typeof(OpcDaProtocolUIService));
            project.Dispose();
        }
    }
}
