using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Scheme.Services.Persistance
{
    /// <summary>
    /// Постоянный класс типа 'SchemeCheckingServiceConfig'.
    /// </summary>
    [XmlRoot("SchemeCheckingService")]
    public class PersistSchemeCheckingServiceConfig : PersistServiceBaseConfig
    {
    }
}
