using System;
using System.ComponentModel;
using Controllers.Ports;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    /// <summary>
    /// TCP protocol node that takes its behaviour from ModbusTCPProtocolAdapter, so its export
    /// carries the IP address and TCP port of each device.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusTCPProtocol : ModbusTCPProtocolAdapter
    {
        public ModbusTCPProtocol()
        { }

        public ModbusTCPProtocol(Protocol protocol) : base(protocol)
        { }
    }
}
