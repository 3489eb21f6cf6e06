using System;
using System.ComponentModel;
using AlvaVio;
using AlvaVio.Library;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// реализация объекта протокола - как клиента
    /// </summary>
    [Serializable, TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusUDPProtocol : ModbusRTUProtocol
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ModbusUDPProtocol() :
            base()
        { }    
        /// <summary>
        /// Конструктор
        /// </summary>
        public ModbusUDPProtocol( Ports.Protocol protocol ) :
            base(protocol )
        {
           
        }


        
    }
}
