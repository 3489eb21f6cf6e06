/*
 * The item type for one exchange protocol, identified by DriverID, which ProtocolDriverID exposes
 * as the ProtocolDrivers enum. CreateInstance makes the settings object: a plain ProtocolInstance,
 * or, when InstanceClass names a type, that type built through its constructor that takes a
 * Protocol.
 */
using System;
using FB.TreeStruct;
using AlvaVio.Library;

namespace Controllers.Ports
{
    public class Protocol : ItemType
    {
        public override ItemKind Kind
        {
            get { return ItemKind.Protocol; }
        }

        public override object CreateHostObject()
        {
            throw new NotImplementedException();
        }

        public int DriverID;

        public ProtocolDrivers ProtocolDriverID
        {
            get
            {
                return (ProtocolDrivers)DriverID;
            }
        }

        public Protocol()
        {
        }

        public override string ToString()
        {
            return Name;
        }

        public ProtocolInstance CreateInstance()
        {
            if (string.IsNullOrEmpty(InstanceClass))
                return new ProtocolInstance(this);
            else
                return (ProtocolInstance)Activator.CreateInstance(System.Type.GetType(InstanceClass), new object[] { this });
        }
    }
}
