/*
 * A port with no line settings that carries one protocol instance. The type-id constructor picks
 * the first protocol in the port type's list. The CurrentProtocol setter and OnDeserialization
 * link the protocol to this port and to that list. The binary configuration uses the same layout
 * as a serial port, with zero bytes where the port settings would go, followed by the protocol's
 * bytes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FB.TreeStruct;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;

namespace Controllers.Ports.VirtualPort
{
    [Serializable]
    public class VirtualPortInstance : PortInstance, IDeserializationCallback
    {
        private ProtocolInstance _protocolInstance;

        public VirtualPortInstance()
            : base(null)
        {
            throw new NotSupportedException("This constructor is only for XmlSerializer");
        }

        public VirtualPortInstance(string typeID)
            : base(typeID)
        {
            // Uses the first entry of the port type's protocol list, and the setter links it to
            // this port.
            CurrentProtocol = ProtocolsCollection.Protocols[0].CreateInstance();
        }

        public VirtualPortInstance(string typeID, ProtocolInstance protocol)
            : base(typeID)
        {
            // Stores the protocol and binds it to this port; the protocol list is bound later in
            // OnDeserialization or through the CurrentProtocol setter, as a port made in code (the
            // OPC node's, with no type id) has no type to take it from.
            _protocolInstance = protocol;
            if (protocol != null)
                protocol.PortInstance = this;
        }

        [XmlIgnore]
        [Browsable(false)]
        public ProtocolInstance CurrentProtocol
        {
            get => _protocolInstance;
            set
            {
                _protocolInstance = value;
                // The setter requires a non-null value, because it links the protocol straight
                // away.
                _protocolInstance.PortInstance = this;
                _protocolInstance.ProtocolsCollection = ProtocolsCollection;
            }
        }

        [Browsable(false)]
        [XmlElement("ProtocolOptions")]
        public DynamicObject _xmlProtocol
        {
            get => new DynamicObject(_protocolInstance);
            set => throw new NotSupportedException();
        }

        [XmlIgnore]
        [Browsable(false)]
        public override string Category => CurrentProtocol.Protocol.Category;

        public override Type[] GetPropPages()
        {
            return new[] { typeof(VirtualPortPropPage) };
        }

        public override void WriteBinaryConfig(BinaryWriter w)
        {
            base.WriteBinaryConfig(w);

            // Five zero bytes fill the places RSInstance uses for the port number, baud code, bit
            // count, parity and stop bits.
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)0);
            CurrentProtocol.WriteBinaryConfig(w);
        }

        public override void WriteBinaryExtendedConfig(BinaryWriter w, BinaryWriterHlp writerHlp)
        {
            CurrentProtocol.WriteBinaryExtendedConfig(w, writerHlp);
        }

        public override bool IsSupportProtocol(ProtocolDrivers protocolDriverID)
        {
            // Unlike RSInstance, None never matches a port without a protocol. The driver ID is
            // also read from the protocol definition rather than from the instance.
            return _protocolInstance != null && _protocolInstance.Protocol.DriverID == (int)protocolDriverID;
        }

        public ProtocolsCollection ProtocolsCollection => ((PortType)Type).ProtocolsCollection;

        public void OnDeserialization(object sender)
        {
            // на случай, если фудет изменен тип драйвера в константах
            _protocolInstance.PortInstance = this;
            // This needs a loaded protocol and a port Type, because ProtocolsCollection is read
            // from the type.
            _protocolInstance.ProtocolsCollection = ProtocolsCollection;
        }
    }
}
