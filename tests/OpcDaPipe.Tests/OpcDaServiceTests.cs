using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcDaPipe;
using OpcDaPipe.Data;

namespace OpcDaPipe.Tests
{
    /// <summary>The DA service called in-process against the stand-in OPC server (stubs/OpcNetApi/StandIn).</summary>
    [TestClass]
    public class OpcDaServiceTests
    {
        private const string Url = "opcda://localhost/SelbeLia.StandIn.1";

        [TestMethod]
        public void Connect_GetServiceSpace_Disconnect_ReturnsBrowseTree()
        {
            var service = new OpcDaService();
            service.Connect(Url);

            var roots = service.GetServiceSpace().ToList();
            service.Disconnect();

            CollectionAssert.AreEqual(new[] { "Boiler", "Status" }, roots.Select(n => n.Name).ToArray());
            Assert.IsNull(roots[1].Childs, "an item is a leaf");
            var boiler = roots[0].Childs.Cast<ItemTreeNodeDaBrowseElementWcf>().ToList();
            CollectionAssert.AreEqual(new[] { "Temperature", "SetPoint", "Pump" }, boiler.Select(n => n.Name).ToArray());
            var pump = (ItemTreeNodeDaBrowseElementWcf)boiler[2].Childs[1];
            Assert.AreEqual("Boiler.Pump.Speed.Rpm", pump.ItemName);
        }

        [TestMethod]
        public void GetProperties_ReturnsAccessRightsDescriptionAndDataType()
        {
            var service = new OpcDaService();
            service.Connect(Url);

            List<OpcDaPropertyCollection> result = service.GetProperties(
                new List<Tuple<string, string>> { Tuple.Create((string)null, "Boiler.SetPoint") });

            Assert.AreEqual(1, result.Count);
            Assert.AreEqual("Boiler.SetPoint", result[0].ItemName);
            var values = result[0].Properties.ToDictionary(p => p.Id, p => p.Value);
            Assert.AreEqual(accessRights.readWritable.ToString(), values[OpcDaPropertyType.AccessRights]);
            Assert.AreEqual("Temperature set point, C", values[OpcDaPropertyType.Description]);
            Assert.AreEqual(typeof(double).ToString(), values[OpcDaPropertyType.DataType]);
        }

        [TestMethod]
        public void Connect_BadUrl_ComesBackAsFault()
        {
            // unknown server, scheme no factory serves, an HDA server where a DA one is expected
            foreach (var url in new[] { "opcda://localhost/No.Such.Server", "ftp://localhost/x", "opchda://localhost/SelbeLia.StandIn.1" })
                Assert.ThrowsException<FaultException>(() => new OpcDaService().Connect(url), url);
        }
    }
}
