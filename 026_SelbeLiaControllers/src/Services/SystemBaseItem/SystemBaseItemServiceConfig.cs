/*
 * Configuration for the system item service that adds nothing to the base item configuration. Its
 * attribute routes XML serialization through the matching persistence class.
 */
using FB.TreeStruct;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.Services.SystemBaseItem.Persistance;

namespace SelbeLia.Controllers.Services.SystemBaseItem
{
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistSystemBaseItemServiceConfig))]
    public class SystemBaseItemServiceConfig : ItemServiceConfig
    {
        public SystemBaseItemServiceConfig()
        {
            
        }
    }
}
