using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using Controllers.Configuration;
using Controllers.RT.ControllerFeatures;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Scheme.Services.ValueType;
using TestSupport;
using SelbeLia.Protocols.IEC61850.Client.Common;
using SelbeLia.Protocols.IEC61850.Client.DT.Settings;
using SelbeLia.Protocols.IEC61850.UI;

namespace SelbeLia.Protocols.IEC61850.Tests
{
    /// <summary>
    /// The protocol as the program registers it: the shipped type configuration (032's
    /// Config/Types/SelbeLiaProtocolsIEC61850.xml beside the core's and the other parts') loaded by TypesManager.
    /// </summary>
    [TestClass]
    public class Iec61850TypeTests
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
        public void ProtocolItemOfShippedType_GivesItsEditorAdapterAndTheProjectsUiService()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("iec61850-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);

            var item = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.IEC61850"));

            Assert.IsTrue(item.ItemType.Is(SelbeLiaTypes.Protocol));
            Assert.IsInstanceOfType(VisualContainerService.GetProgramEditor(item), typeof(Iec61850));
            Assert.IsInstanceOfType(project.GetService<IIec68850ProtocolUiService>(), typeof(Iec68850ProtocolUiService));
            project.Dispose();
        }

        [TestMethod]
        public void ProtocolOfShippedTypeCountsItsLicensedDriverAndAControllerWithoutItRefuses()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("iec61850-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var controller = project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot).ManagementService.InsertChild(SelbeLiaTypes.Controller, "Node1", "Node1");
            var protocol = controller.ManagementService.InsertChild(CommonItems.GroupItem, "Протоколы", "Protocols").ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.IEC61850"));
            var config = new ControllerConfig();
            string error = "";

            // As the node's configuration counts each used channel of the protocol, with the protocol's subtype.
            config.AddPLCConnection(1, protocol.GetPropertyValue<string>(CommonProperties.SubTypeName));

            Assert.IsFalse(config.FeaturesManager.CheckProgramFeatures(new ControllerFeaturesData { parameters = new Dictionary<string, int> { { "2", 10 } } }, ref error));
            Assert.AreEqual("Недоступна поддержка : Драйвер IEC61850; ", error);
            project.Dispose();
        }

        [TestMethod]
        public void ProtocolOfShippedTypeAndItsChannels_KeepTheSettingsTheProtocolWrites()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("iec61850-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var node = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var item = node.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Protocols.IEC61850"));
            var protocol = (Iec61850)VisualContainerService.GetProgramEditor(item);
            protocol.HostItem = item;
            // a new item's port, which the editor's Connect reads
            Assert.AreEqual(102, protocol.GetPort());

            protocol.SetIpAddress("127.0.0.1");
            protocol.SetPort(10102);
            // a channel as Apply inserts it (Apply's CheckedTreeData names WPF brushes, which don't load under Mono)
            var channel = item.ManagementService.InsertChild(SelbeLiaTypes.Channel, "stVal", (ILongOperation)null);
            AdapterUtils.SetSettingValue(channel, "NodeId", "StandInLD0/XCBR1.Pos.stVal", true);
            AdapterUtils.SetSettingValue(channel, "FC", "ST", true);

            Assert.AreEqual("127.0.0.1", new Iec61850 { HostItem = item }.GetIpAddress());
            Assert.AreEqual(10102, protocol.GetPort());
            Assert.AreEqual("StandInLD0/XCBR1.Pos.stVal", AdapterUtils.GetSettingValue(channel, "NodeId", ""));
            Assert.AreEqual("ST", AdapterUtils.GetSettingValue(channel, "FC", ""));
            Assert.IsNotNull(channel.FindChildByRefName("Input").GetService<ValueTypeService>());
            Assert.IsNotNull(channel.FindChildByRefName("Output").GetService<ValueTypeService>());
            project.Dispose();
        }
    }
}
