using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance.Persistance
{
    /// <summary>
    /// Adds no settings; only gives the base config the ItemAppearanceService XML root.
    /// </summary>
    [XmlRoot("ItemAppearanceService")]
    public class PersistItemAppearanceServiceConfig : PersistServiceBaseConfig
    {
    }
}
