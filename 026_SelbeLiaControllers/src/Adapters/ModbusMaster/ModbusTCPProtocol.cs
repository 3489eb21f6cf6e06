using System;
using System.ComponentModel;
using Controllers.Ports;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    /// <summary>
    /// TCP protocol node that reuses the serial adapter, so its export has no IP or port columns.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusTCPProtocol : ModbusRTUProtocolAdapter
    {
        public ModbusTCPProtocol()
        { }

        public ModbusTCPProtocol(Protocol protocol) : base(protocol)
        { }
    }
}
