using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="CompileSFCService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistCompileSFCServiceConfig))]
    public class CompileSFCServiceConfig : ItemServiceConfig
    {
    }
}
