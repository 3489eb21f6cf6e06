using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Конфигурация сервиса PropBagService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistPropBagServiceConfig))]
    public class PropBagConfig : ItemServiceConfig
    {
        public PropBagConfig()
        {}
    }
}
