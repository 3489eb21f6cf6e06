namespace Controllers.Ports.VirtualPort
{
    /// <summary>
    /// Порт реализует высокоуровневый вид соединения, когда драйвер обращается
    /// к порту, а он отвечает - да или нет. Канальный уровень в нем отсутствует.
    /// </summary>
    public class VirtualPortType : PortType
    {
        /// <summary>
        /// The port has no setup of its own; all behaviour comes from PortType.
        /// </summary>
        public VirtualPortType()
        {      
        }
    }
}
