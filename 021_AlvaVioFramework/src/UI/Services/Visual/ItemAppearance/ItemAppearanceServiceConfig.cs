using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
    /// <summary>
    /// Persisted as XML through PersistItemAppearanceServiceConfig; adds no settings.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistItemAppearanceServiceConfig))]
    public class ItemAppearanceServiceConfig : ServiceBaseConfig
    {
    }
}
