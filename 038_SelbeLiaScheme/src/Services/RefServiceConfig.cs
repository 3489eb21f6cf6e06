/*
 * Holds the configuration of the reference service, serialized to XML through
 * PersistRefServiceConfig, and supplies the link type for signal references. That type is resolved
 * by name from the shared types manager on first read and cached.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.DataModel.Types;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Класс конфигурации <see cref="RefService" />.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistRefServiceConfig))]
    public class RefServiceConfig : ItemServiceConfig
    {
        internal LinkType _typeLink;
        /// <summary>
        /// Тип связи у signal-ref.
        /// </summary>
        public LinkType TypeLink
        {
            get
            {
                // A null field means the type is not yet resolved; if the lookup returns null, it
                // is repeated on every read.
                if (_typeLink == null)
                {
                    _typeLink = TypesManager.Instance.GetLinkType("Reference");
                }
                return _typeLink;
            }
        }
    }
}
