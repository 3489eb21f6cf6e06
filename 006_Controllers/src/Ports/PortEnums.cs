/*
 * Port enumerations: combinable configuration bit flags, protocol driver codes and serial line
 * modes.
 */
using System;

namespace Controllers.Ports
{
    [Flags]
    public enum ConfigFlags
    {
        /// <summary>
        /// Each flag is its own bit, so values combine: UseChecksum with WriteProperties is 0x05.
        /// </summary>
        UseChecksum = 0x01,
        WriteExtendedConfig = 0x02,
        WriteProperties = 0x04,
        UseRS232 = 0x08
    }

    public enum ProtocolDrivers
    {
        None = 0,
        UpperLevel = 1,
        Redundancy = 2,
        ModemUpperLevel = 3,
        OtherController = 4,
        /// <summary>
        /// FirstMasterDriver and ADAM share the value 10, so converting 10 to text may give either
        /// name.
        /// </summary>
        FirstMasterDriver = 10,
        ADAM = 10,
        Master = 11,
        SmartLink = 12,
        Danfoss = 13,
        Mercury230 = 14,
        LogikaSPT961 = 15,
        LogikaSPG762 = 16,
        LogikaSPT942 = 17,
        Pulsar = 18,
        Mitsub = 20,
        ModbusRTUMaster = 21,
        ModbusTCPMaster = 22,
        ModbusUDPMaster = 23,
        ELPK4 = 24,
        ClassDriver = 30,
        FirstUserDriver = 50
    }

    public enum RSMode
    {
        RS232 = 0,
        RS485 = 1,
        Modem = 2
    }
}
