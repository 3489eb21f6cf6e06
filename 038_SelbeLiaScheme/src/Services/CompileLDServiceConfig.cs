using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="CompileLDService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistCompileLDServiceConfig))]
    public class CompileLDServiceConfig : ItemServiceConfig
    {
    }
}
