/*
 * Persisted configuration for the bitmap cache service, written by XmlSerializer under the root
 * element BitmapCacheService.
 */
namespace AlvaVio.Framework.Core.Services.Project.ProjectCache.Persistance
{
    using AlvaVio.Framework.Core.Services.Base.Persistance;
    using global::System.Xml.Serialization;

    [XmlRoot("BitmapCacheService")]
    public class PersistBitmapCacheServiceConfig : PersistServiceBaseConfig
    {
    }
}
