using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Protocols.IEC61850.UI.Persistance
{
    /// <summary>
    /// Класс, предназначенный для конфигурирования сервиса работы с протоколом IEC61850.
    /// </summary>
    [XmlRoot("Iec68850ProtocolUiService")]
    public class PersistIec68850ProtocolUiServiceConfig : PersistServiceBaseConfig
    {
        /// <summary>
        /// A public parameterless constructor is required by XmlSerializer to create the type when
        /// reading settings.
        /// </summary>
        public PersistIec68850ProtocolUiServiceConfig()
        {

        }
    }
}
