using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Класс конфигурации <see cref="PowerLineService" />.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistPowerLineServiceConfig))]
    public class PowerLineServiceConfig : ItemServiceConfig
    {
    }
}
