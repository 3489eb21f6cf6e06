using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using IEDExplorer;
using IedStandIn;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Protocols.IEC61850.Client.Common;
using SelbeLia.Protocols.IEC61850.Client.Connection;

namespace SelbeLia.Protocols.IEC61850.Tests
{
    /// <summary>
    /// Connect: the protocol's connection (as the client instance creates it for the editor's view model) reads the
    /// model of the stand-in IED (stubs/IEDExplorer/IedStandIn, its model from IedStandIn.xml) through the MMS worker.
    /// The client instance's UpdateConnections and the view model name the view model's WPF CheckedTreeView, and Apply
    /// takes CheckedTreeData (WPF brushes): none of them loads under Mono.
    /// </summary>
    [TestClass]
    public class Iec61850ConnectTests
    {
        [TestMethod]
        public void GetServerSpace_OfStandInIed_GivesLdLnFcDoDaTree()
        {
            using (var ied = new IedDevice(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IedStandIn.xml")))
            {
                var connection = new Iec61850Connection();
                connection.Open();

                var lds = connection.GetServerSpace(new IsoConnectionParameters(null) { hostname = "localhost", port = ied.Port }).ToList();

                Assert.AreEqual("StandInLD0", lds.Single().Name);
                var lns = lds[0].GetChildNodes();
                CollectionAssert.AreEqual(new[] { "LLN0", "MMXU1", "XCBR1" }, lns.Select(n => n.Name).ToArray());
                var st = (NodeFC)lns[2].GetChildNodes().Single(n => n.Name == "ST");
                var stVal = (NodeData)st.GetChildNodes().Single(n => n.Name == "Pos").GetChildNodes().Single(n => n.Name == "stVal");
                Assert.AreEqual(scsm_MMS_TypeEnum.BitStr, stVal.DataType);
                Assert.AreEqual("StandInLD0/XCBR1.Pos.stVal", stVal.IecAddress);
                var mag = (NodeData)lns[1].GetChildNodes().Single(n => n.Name == "MX").GetChildNodes()[0].GetChildNodes()[0];
                Assert.AreEqual(scsm_MMS_TypeEnum.Structure, mag.DataType);
                Assert.AreEqual(scsm_MMS_TypeEnum.Float, ((NodeData)mag.GetChildNodes().Single()).DataType);
            }
        }

        [TestMethod]
        public void GetServerSpace_OfUnreachableAddress_Throws()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var ex = Assert.ThrowsException<AggregateException>(() =>
                new Iec61850Connection().GetServerSpace(new IsoConnectionParameters(null) { hostname = "localhost", port = port }));
            Assert.IsInstanceOfType(ex.InnerException, typeof(SocketException));
        }

        [TestMethod]
        public void GetSystemType_MapsMmsTypesToChannelValueTypes()
        {
            var protocol = new Iec61850();
            Func<scsm_MMS_TypeEnum, Type> map = t => protocol.GetSystemType(new NodeData("x") { DataType = t });

            Assert.AreEqual(typeof(bool), map(scsm_MMS_TypeEnum.Boolean));
            Assert.AreEqual(typeof(string), map(scsm_MMS_TypeEnum.Unsigned));
            Assert.AreEqual(typeof(string), map(scsm_MMS_TypeEnum.BitStr));
            Assert.AreEqual(typeof(DateTime), map(scsm_MMS_TypeEnum.TimeOfDay));
            Assert.AreEqual(typeof(long), map(scsm_MMS_TypeEnum.Integer64));
            Assert.AreEqual(typeof(long), map(scsm_MMS_TypeEnum.Integer32));
            Assert.AreEqual(typeof(long), map(scsm_MMS_TypeEnum.Integer16));
            Assert.AreEqual(typeof(double), map(scsm_MMS_TypeEnum.Float));
        }
    }
}
