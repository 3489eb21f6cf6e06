/*
 * XML-serialized configuration for HelpService, adding nothing beyond ItemServiceConfig.
 */
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistHelpServiceConfig))]
    public class HelpServiceConfig : Core.Services.Item.ItemServiceConfig
    {
    }
}
