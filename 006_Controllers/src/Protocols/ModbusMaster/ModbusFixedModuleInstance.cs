/*
 * A serializable Modbus fixed-module instance that only forwards its type ID to FixedInstance.
 */
using System;

using Controllers.ModuleTypes;

namespace Controllers.Protocols.ModbusMaster
{
    [Serializable]
    public class ModbusFixedModuleInstance : FixedInstance
    {
        public ModbusFixedModuleInstance(string typeID)
            : base(typeID)
        {
        }
    }
}
