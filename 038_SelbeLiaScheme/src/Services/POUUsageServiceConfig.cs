using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Класс конфигурации сервиса сбора информации об использовании функций,
    /// функциональных блоков и типов в проекте.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistPOUUsageServiceConfig))]
    public class POUUsageServiceConfig : BasePOUServiceConfig
    {
        /// <summary>
        /// Конструктор конфигурации.
        /// </summary>
        public POUUsageServiceConfig()
        {
        }
    }
}
