/*
 * Serializable FixedInstance subclass whose only member passes a type identifier string to the
 * base constructor.
 */
using System;
using Controllers.ModuleTypes;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Экземпляр типового модуля
    /// </summary>
    [Serializable]
    public class ModbusTCPFixedModuleInstance : FixedInstance
    {
        public ModbusTCPFixedModuleInstance(string typeID) : base(typeID)
        {
        }
    }
}
