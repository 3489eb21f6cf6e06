using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Класс конфигурации <see cref="SFCService" />.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistSFCServiceConfig))]
    public class SFCServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Actions.
        /// </summary>
        public string Actions = "Actions";
        /// <summary>
        /// Conditions.
        /// </summary>
        public string Conditions = "Conditions";
    }
}
