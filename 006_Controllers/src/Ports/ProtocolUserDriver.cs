/*
 * A protocol instance with no settings of its own. Both constructors only pass a protocol, or
 * null, to the base class.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;


namespace Controllers.Ports
{
	[Serializable]
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class ProtocolUserDriver : ProtocolInstance
	{
		public ProtocolUserDriver() : base((Protocol) null)
		{
		}

		public ProtocolUserDriver(Protocol protocol) : base(protocol)
		{
		}
	}
}
