using System;
using System.ComponentModel;
using AlvaVio.Library;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// реализация объекта протокола - как клиента
    /// </summary>
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusTCPProtocol : ModbusRTUProtocol
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ModbusTCPProtocol() :
            base()
        { }    
        /// <summary>
        /// Конструктор
        /// </summary>
        public ModbusTCPProtocol( Ports.Protocol protocol ) :
            base(protocol )
        {
           
        }
    }
}
