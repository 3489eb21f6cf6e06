using AlvaVio.Framework.Core.Services.Item;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Конфигурация сервиса ItemConnectionService
    /// </summary>
    public class ItemConnectionServiceConfig : ItemServiceConfig
    {
    }
}
