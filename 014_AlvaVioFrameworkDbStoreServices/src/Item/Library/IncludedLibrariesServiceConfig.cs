/*
 * Empty configuration type for IncludedLibrariesService, persisted as XML through the persistence
 * class named in its attribute.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.DbStore.Services.Item.Library.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.DbStore.Services.Item.Library
{
    [SerializationType(SerializationType.Xml, typeof(PersistIncludedLibrariesServiceConfig))]
    public class IncludedLibrariesServiceConfig : ItemServiceConfig
    {
    }
}
