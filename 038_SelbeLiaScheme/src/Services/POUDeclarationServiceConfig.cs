using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="POUDeclarationService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistPOUDeclarationServiceConfig))]
    public class POUDeclarationServiceConfig : BasePOUServiceConfig
    {
    }
}
