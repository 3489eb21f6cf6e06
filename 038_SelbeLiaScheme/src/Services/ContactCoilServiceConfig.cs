using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="ContactCoilService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistContactCoilServiceConfig))]
    public class ContactCoilServiceConfig : RefServiceConfig
    {
    }
}
