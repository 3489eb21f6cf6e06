/*
 * Pairs SaveCacheServiceConfig, which SaveCacheService's ServiceDefinition attribute names, with
 * its XML persisted form PersistSaveCacheServiceConfig. That form serializes as a SaveCacheService
 * element. Neither class adds members beyond its base.
 */
namespace SelbeLia.View.UI.Services
{
    using AlvaVio.Framework.Core.Services.Base;
    using AlvaVio.Framework.Core.Services.Base.Persistance;
    using AlvaVio.Library.Persistence;
    using System.Xml.Serialization;

    [XmlRoot("SaveCacheService")]
    public class PersistSaveCacheServiceConfig : PersistServiceBaseConfig
    {
    }

    /// <summary>
    /// Конфигурация сервиса сохранения кэша проекта.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistSaveCacheServiceConfig))]
    public class SaveCacheServiceConfig : ServiceBaseConfig
    {
    }
}
