using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    /// <summary>
    /// XML settings for the host service; it adds no fields beyond the base configuration.
    /// </summary>
    [XmlRoot("HostService")]
    public class PersistHostServiceConfig : PersistServiceBaseConfig
    {
    }
}
