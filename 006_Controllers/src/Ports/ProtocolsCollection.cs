/*
 * Holds the protocol types as an array, serialized as repeated Protocol elements.
 */
using System.Xml.Serialization;

namespace Controllers.Ports
{
    public class ProtocolsCollection
    {

        [XmlElement("Protocol")]
        public Protocol[] Protocols;
    }
}
