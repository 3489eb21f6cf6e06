using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Конфигурация <see cref="BasePOUService" />: пути к узлам параметров, деклараций и схемы POU.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistBasePOUServiceConfig))]
    public class BasePOUServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Узел параметров POU.
        /// </summary>
        public ItemXPath Parameters = ItemXPath.Parse("Parameters");

        /// <summary>
        /// Узел деклараций (экземпляров вызываемых POU).
        /// </summary>
        public ItemXPath Declarations = ItemXPath.Parse("Declarations");

        /// <summary>
        /// Узел схемы (алгоритма).
        /// </summary>
        public ItemXPath Scheme = ItemXPath.Parse("Scheme");
    }
}
