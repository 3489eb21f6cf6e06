using System;

namespace Controllers.Ports
{
    /// <summary>
    /// Интерфейс для доступа к дополнительным функциям порта
    /// </summary>
    [Serializable]
    public abstract class PortInterface
    {
        /// <summary>
        /// Holds the port passed to the constructor; null is not rejected.
        /// </summary>
        protected PortInstance _port;

        public PortInterface(PortInstance port)
        {
            _port = port;
        }
    }
}
