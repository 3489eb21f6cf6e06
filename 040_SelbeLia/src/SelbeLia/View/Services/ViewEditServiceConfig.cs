/*
 * Configuration for ViewEditService, an item-service config persisted as XML through
 * PersistViewEditServiceConfig; it adds no settings of its own.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Framework.UI.Services.Visual.Document;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Конфигурация сервиса ViewEditService
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistViewEditServiceConfig))]
    public class ViewEditServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Empty constructor; all defaults come from ItemServiceConfig.
        /// </summary>
        public ViewEditServiceConfig()
        {}
    }

}
