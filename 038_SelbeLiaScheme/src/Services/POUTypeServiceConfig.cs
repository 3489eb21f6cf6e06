using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="POUTypeService" />.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistPOUTypeServiceConfig))]
    public class POUTypeServiceConfig : BasePOUServiceConfig
    {
        /// <summary>
        /// Узел соединений схемы.
        /// </summary>
        public ItemXPath Connections = ItemXPath.Parse("Connections");
    }
}
