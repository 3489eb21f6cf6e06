using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [SerializationType(SerializationType.Binary, typeof(Persistance.PersistHelpServiceConfig))]
    public class HelpServiceConfig : Core.Services.Item.ItemServiceConfig
    {
    }
}
