/*
 * Persisted, XML-serialized settings of the debug service: ReadItemPath and WriteItemPath name
 * child items, found by ref name, whose subscriptions replace the item's own for reading and
 * writing.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.RT.Services.Persistance;

namespace SelbeLia.Controllers.RT.Services
{
    [SerializationType(SerializationType.Xml, typeof(PersistItemDebugServiceConfig))]
    public class ItemDebugServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Null or empty keeps the item's own subscription for that direction.
        /// </summary>
        public string ReadItemPath = null;
        public string WriteItemPath = null;
    }
}
