using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="CompileSTService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistCompileSTServiceConfig))]
    public class CompileSTServiceConfig : ItemServiceConfig
    {
    }
}
