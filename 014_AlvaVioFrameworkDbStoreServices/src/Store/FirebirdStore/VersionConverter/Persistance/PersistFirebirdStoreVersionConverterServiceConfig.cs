using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.VersionConverter.Persistance
{
    /// <summary>
    /// Персистентная сущность для конвертера между версиями
    /// </summary>
	[XmlRoot("FirebirdStoreVersionConverterService")]
	public class PersistFirebirdStoreVersionConverterServiceConfig : PersistDbStoreVersionConverterServiceConfig
    {
    }
}
