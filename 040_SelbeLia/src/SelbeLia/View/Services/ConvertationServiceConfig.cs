using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Конфигурация сервиса ConvertationService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistConvertationServiceConfig))]
    public class ConvertationServiceConfig : ItemServiceConfig
    {
        public ConvertationServiceConfig()
        {}
    }
}
