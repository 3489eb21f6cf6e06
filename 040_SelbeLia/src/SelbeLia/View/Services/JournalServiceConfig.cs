using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Конфигурация сервиса JournalService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistJournalServiceConfig))]
    public class JournalServiceConfig : ItemServiceConfig
    {
        public JournalServiceConfig()
        {}
    }
}
