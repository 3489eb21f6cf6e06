/*
 * XML persistence form of the system item service configuration, written under a
 * SystemBaseItemService root element; restoring a config is handled entirely by the base
 * item-service persistence.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace SelbeLia.Controllers.Services.SystemBaseItem.Persistance
{
    [XmlRoot("SystemBaseItemService")]
    public class PersistSystemBaseItemServiceConfig : PersistItemServiceConfig
    {
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            SystemBaseItemServiceConfig config = (SystemBaseItemServiceConfig)obj;
        }
    }
}
