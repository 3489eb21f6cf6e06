using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Protocols.Mqtt.UI;
using SelbeLia.Protocols.OpcHda.UI;

namespace SelbeLia.Protocols.Mqtt.Tests
{
    /// <summary>
    /// The MQTT and OPC HDA UI services are stored side by side in a project's saved XML:
    /// their persist classes must write different elements.
    /// </summary>
    [TestClass]
    public class MqttProtocolUiServiceConfigTests
    {
        [TestMethod]
        public void SavedConfigs_OfMqttAndOpcHdaServices_DoNotCollide()
        {
            var mqtt = SavedRoot(typeof(MqttProtocolUiServiceConfig));
            var opcHda = SavedRoot(typeof(OpcHdaProtocolUiServiceConfig));

            Assert.AreEqual("MqttProtocolUiService", mqtt);
            Assert.AreNotEqual(opcHda, mqtt);
        }

        private static string SavedRoot(Type config)
        {
            var persistClass = config.GetCustomAttribute<SerializationTypeAttribute>().PersistClassType;
            using (var writer = new StringWriter())
            {
                new XmlSerializer(persistClass).Serialize(writer, Activator.CreateInstance(persistClass));
                return XDocument.Parse(writer.ToString()).Root.Name.LocalName;
            }
        }
    }
}
