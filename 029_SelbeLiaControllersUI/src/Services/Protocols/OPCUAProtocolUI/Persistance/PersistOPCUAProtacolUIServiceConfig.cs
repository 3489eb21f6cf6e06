using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.UI.Services.Protocols.OPCUAProtocolUI.Persistance
{
    /// <summary>
    ///     Конфигурация сервиса OPCUAProtocolUIService.
    /// </summary>
    [XmlRoot("OPCUAProtocolUIService")]
    public class PersistOPCUAProtacolUIServiceConfig : PersistServiceBaseConfig
    {
    }
}
