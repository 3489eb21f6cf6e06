/*
 * Holds the MQTT UI service settings, which add nothing to the base config. It is marked for XML
 * serialization through PersistOpcHdaProtocolUiServiceConfig.
 */
namespace SelbeLia.Protocols.Mqtt.UI
{
    using AlvaVio.Framework.Core.Services.Item;
    using AlvaVio.Library.Persistence;

    using SelbeLia.Protocols.Mqtt.UI.Persistance;
    
        [SerializationType(SerializationType.Xml, typeof(PersistOpcHdaProtocolUiServiceConfig))]
        public class MqttProtocolUiServiceConfig : ItemServiceConfig
        {
        }
    
}
