using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Opc.Ua;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The OPC UA client connection (OpcUaApplication, OpcUaConnection, OpcUaProtocolAdapter) against the
    /// stand-in OPC UA server of stubs/OpcUa/StandIn.
    /// </summary>
    [TestClass]
    public class OpcUaConnectionTests
    {
        private const string EndPoint = "opc.tcp://localhost:4840/SelbeLia.StandIn";

        private static OpcUaConnection Connect(OpcUaMessageSecurityMode mode, OpcUaSecutityPolicy policy = OpcUaSecutityPolicy.None)
        {
            var connection = new OpcUaConnection(new OpcUaApplication("SelbeLia.Controllers.Tests"));
            connection.SetAutenticationCredentials(new OpcUaAutenticationCredentials
            {
                EndPoint = EndPoint,
                MessageSecurityMode = mode,
                SecutityPolicy = policy,
                SessionName = "Session 1",
                UserName = "operator",
                Password = "operator1"
            });
            connection.Open();
            return connection;
        }

        [TestMethod]
        public void Open_BrowseReadWrite_ReachesTheServersNode()
        {
            var connection = Connect(OpcUaMessageSecurityMode.SignAndEncrypt);
            Assert.IsTrue(connection.IsConnected);

            var boiler = connection.GetServerSpace(ObjectIds.ObjectsFolder).Single();
            Assert.AreEqual("Boiler", boiler.DisplayName.Text);
            var variables = connection.GetServerSpace(boiler.NodeId);
            CollectionAssert.AreEqual(new[] { "Temperature", "Running", "Serial" }, variables.Select(v => v.DisplayName.Text).ToArray());

            var temperature = variables[0];
            var values = connection.GetAttributes(variables.ToList(), new[] { Opc.Ua.Attributes.Value, Opc.Ua.Attributes.DataType });
            Assert.AreEqual(6, values.Count);
            Assert.AreEqual(typeof(double), DataTypes.GetSystemType((NodeId)values[1].Value, EncodeableFactory.GlobalFactory));

            connection.WriteValue(temperature, new DataValue { Value = "42.5" });
            var written = connection.GetAttributes(new[] { temperature }.ToList(), new[] { Opc.Ua.Attributes.Value });
            Assert.AreEqual(42.5, written[0].Value);
            var history = (HistoryData)ExtensionObject.ToEncodeable(
                connection.ReadRaw(temperature.NodeId, 0, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)).HistoryData);
            Assert.AreEqual(42.5, history.DataValues.Last().Value);
            connection.Close();
            Assert.IsFalse(connection.IsConnected);
        }

        [TestMethod]
        public void WriteValue_ToAReadOnlyNode_IsRefused()
        {
            var connection = Connect(OpcUaMessageSecurityMode.SignAndEncrypt);
            var serial = connection.GetServerSpace(connection.GetServerSpace(ObjectIds.ObjectsFolder).Single().NodeId)
                .Single(v => v.DisplayName.Text == "Serial");

            Assert.ThrowsException<ServiceResultException>(() => connection.WriteValue(serial, new DataValue { Value = "B-002" }));
            connection.Close();
        }

        [TestMethod]
        public void Open_ModeTheServerDoesNotOffer_IsRefused()
        {
            var e = Assert.ThrowsException<Exception>(() => Connect(OpcUaMessageSecurityMode.Sign));
            StringAssert.Contains(e.Message, "'Sign'");
        }

        [TestMethod]
        public void Open_PolicyTheServerDoesNotOffer_IsRefused()
        {
            // The server signs and encrypts with Basic256Sha256 only.
            var e = Assert.ThrowsException<Exception>(() => Connect(OpcUaMessageSecurityMode.SignAndEncrypt, OpcUaSecutityPolicy.Basic128Rsa15));
            StringAssert.Contains(e.Message, "'Basic128Rsa15'");
        }
    }
}
