/*
 * Modbus RTU protocol node whose export and custom actions all come from ModbusRTUProtocolAdapter;
 * both constructors only pass through to it.
 */
using System;
using System.ComponentModel;
using Controllers.Ports;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusRTUProtocol : ModbusRTUProtocolAdapter
    {
        public ModbusRTUProtocol()
        { }

        public ModbusRTUProtocol(Protocol protocol) : base(protocol)
        { }
    }
}
