using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Конфигурация сервиса хранилища
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistServiceBaseConfig))]
    public class StoreServiceConfig : ServiceBaseConfig
    {
    }
}
