using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.UI.Services
{
    /// <summary>
    /// Конфигурация сервиса SchemeConnectionService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistSchemeConnectionServiceConfig))]
    public class SchemeConnectionServiceConfig : TraceRouteServiceConfig
    {
    }

    /// <summary>
    /// Конфигурация сервиса LDConnectionService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistLDConnectionServiceConfig))]
    public class LDConnectionServiceConfig : SchemeConnectionServiceConfig
    {
    }

    /// <summary>
    /// Конфигурация сервиса VisualConnectionService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistVisualConnectionServiceConfig))]
    public class VisualConnectionServiceConfig : VisualServiceConfig
    {
    }
}
