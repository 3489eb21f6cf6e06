using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
using SelbeLia.Protocols.Mqtt.Client.DT.Settings;
using SelbeLia.Protocols.Mqtt.UI;

namespace SelbeLia.Protocols.Mqtt.Tests
{
    /// <summary>
    /// The MQTT protocol item of the shipped type (033's Config/Types/SelbeLiaProtocolsMqtt.xml). The editor's control
    /// and its view model (which names the WPF CheckedTreeView) don't run under Mono: the broker is set on the
    /// protocol as the view model sets it.
    /// </summary>
    [TestClass]
    public class MqttProtocolTests
    {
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

        [TestMethod]
        public void BrokerSetInOneEditor_IsTheNextEditorsAndTheReopenedProjects()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("mqtt-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.Mqtt"));
            var mqtt = (Client.Common.Mqtt)VisualContainerService.GetProgramEditor(item);
            mqtt.HostItem = item;

            mqtt.EndPoint = "tcp://localhost:1883";

            Assert.AreEqual("tcp://localhost:1883", new Client.Common.Mqtt { HostItem = item }.EndPoint);
            Assert.IsInstanceOfType(project.GetService<IMqttProtocolUiService>(), typeof(MqttProtocolUiService));
            var store = project.StoreProjectService;
            store.SaveProject();
            project.Dispose();
            var reopened = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            reopened.Location = store.Location;
            var loaded = reopened.OpenProject();
            var loadedItem = loaded.RootItem.FindChildByRefName("SystemRoot").Childs.Single().Childs.Single(c => c.ItemType.TypeName == "SelbeLia.Protocols.Mqtt");
            Assert.AreEqual("tcp://localhost:1883", new Client.Common.Mqtt { HostItem = loadedItem }.EndPoint);
            loaded.Dispose();
        }
    }
}
