using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using Controllers.Configuration;
using Controllers.RT.ControllerFeatures;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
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
    }
}
