using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.Persistance
{
    /// <summary>
    /// Конфигурация интерфейсного сервиса над базой данных Firebird
    /// </summary>
	[XmlRoot("FirebirdStoreService")]
	public class PersistFirebirdStoreServiceConfig : PersistServiceBaseConfig
    {

    }
}
