/*
 * Modbus UDP protocol node that inherits the RTU adapter, so its CSV export uses the ten-column
 * RTU layout with no IP address or port.
 */
using System;
using System.ComponentModel;
using Controllers.Ports;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusUDPProtocol : ModbusRTUProtocolAdapter
    {
        public ModbusUDPProtocol()
        { }

        public ModbusUDPProtocol(Protocol protocol) : base(protocol)
        { }
    }
}
