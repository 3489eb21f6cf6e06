using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [SerializationType(SerializationType.Binary, typeof(Persistance.PersistSecurityServiceConfig))]
    public class SecurityServiceConfig : Core.Services.Item.ItemServiceConfig
    {
    }
}
