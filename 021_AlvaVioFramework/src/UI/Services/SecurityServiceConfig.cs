/*
 * XML-serialized configuration for SecurityService, adding nothing beyond ItemServiceConfig.
 */
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistSecurityServiceConfig))]
    public class SecurityServiceConfig : Core.Services.Item.ItemServiceConfig
    {
    }
}
