namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    using global::Controllers.Ports;

    /// <summary>
    /// Uses the Modbus TCP adapter unchanged; the parameterless form passes a null protocol.
    /// </summary>
    public class ModbusRTUoverTCPProtocolAdapter : ModbusTCPProtocolAdapter
    {
        public ModbusRTUoverTCPProtocolAdapter()
            : base(null)
        { }

        /// <summary>
        /// Initializes a new instance of the ModbusRTUoverTCPProtocolAdapter class.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        public ModbusRTUoverTCPProtocolAdapter(Protocol protocol)
            : base(protocol)
        { }
    }
}
