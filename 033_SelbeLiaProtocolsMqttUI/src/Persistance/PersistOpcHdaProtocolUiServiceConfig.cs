/*
 * The persisted form of the MQTT UI service settings, written under the XML root element
 * MqttProtocolUiService.
 */
namespace SelbeLia.Protocols.Mqtt.UI.Persistance
{
    using System.Xml.Serialization;

    using AlvaVio.Framework.Core.Services.Base.Persistance;

    [XmlRoot("MqttProtocolUiService")]
    public class PersistOpcHdaProtocolUiServiceConfig : PersistServiceBaseConfig
    {
    }
}
