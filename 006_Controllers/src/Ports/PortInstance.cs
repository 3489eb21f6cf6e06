/*
 * Abstract base for port instances. It reports the Port item kind, passes TypeID through to the
 * base, leaves the protocol-support check to subclasses and writes no extended configuration by
 * default. CreateStandaloneType gives the instance a new PortType that carries this instance's
 * type ID.
 */
using System;
using FB.TreeStruct;
using System.IO;
using AlvaVio.Library;
using System.Xml.Serialization;

namespace Controllers.Ports
{
    [Serializable]
    public abstract class PortInstance : CompositeInstance
    {
        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override ItemKind Kind
        {
            get { return ItemKind.Port; }
        }

        [System.ComponentModel.Browsable(false)]
        public override string TypeID
        {
            set
            {
                base.TypeID = value;

            }
            get
            {
                return base.TypeID;
            }
        }
        /// <summary>
        /// Поддерживает ли данный порт указанный протокол
        /// </summary>
        /// <param name="protocolDriverID"></param>
        /// <returns></returns>
        public abstract bool IsSupportProtocol(ProtocolDrivers protocolDriverID);

        public PortInstance(string typeID)
            : base(typeID)
        {
        }

        /// <summary>
        /// An empty hook; a port type that needs extra binary configuration overrides it.
        /// </summary>
        public virtual void WriteBinaryExtendedConfig(BinaryWriter w, BinaryWriterHlp writerHlp)
        { }

        public override void CreateStandaloneType()
        {
            Type = new PortType();
            Type.TypeID = _typeID;
        }
    }
}
