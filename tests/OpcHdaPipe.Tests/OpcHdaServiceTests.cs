using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcHdaPipe;

namespace OpcHdaPipe.Tests
{
    /// <summary>The HDA service called in-process against the stand-in OPC server (stubs/OpcNetApi/StandIn).</summary>
    [TestClass]
    public class OpcHdaServiceTests
    {
        private const string Url = "opchda://localhost/SelbeLia.StandIn.1";

        [TestMethod]
        public void Connect_GetServiceSpace_ReturnsBrowseTree()
        {
            var service = new OpcHdaService();
            service.Connect(Url);

            var roots = service.GetServiceSpace().ToList();

            CollectionAssert.AreEqual(new[] { "Boiler", "Status" }, roots.Select(n => n.Name).ToArray());
            var pump = (ItemTreeNodeHdaBrowseElementWcf)roots[0].Childs[2];
            var speed = (ItemTreeNodeHdaBrowseElementWcf)pump.Childs[1];
            // the shown name has '_' for '.', the item name stays the server's
            Assert.AreEqual("Speed_Rpm", speed.Name);
            Assert.AreEqual("Boiler.Pump.Speed.Rpm", speed.ItemName);
        }

        [TestMethod]
        public void GetProperties_ReturnsDataTypeAndDescription_UnknownItemEmpty()
        {
            var service = new OpcHdaService();
            service.Connect(Url);

            List<OpcHdaPropertyCollection> result = service.GetProperties(new List<Tuple<string, string>>
            {
                Tuple.Create((string)null, "Boiler.Pump.Running"),
                Tuple.Create((string)null, "No.Such.Item")
            });

            Assert.AreEqual(2, result.Count);
            var values = result[0].Properties.ToDictionary(p => p.Id, p => p.Value);
            Assert.AreEqual(typeof(bool).ToString(), values[OpcHdaPropertyType.DataType]);
            Assert.AreEqual("Pump is running", values[OpcHdaPropertyType.Description]);
            Assert.AreEqual("No.Such.Item", result[1].ItemName);
            Assert.AreEqual(0, result[1].Properties.Count);
        }
    }
}
