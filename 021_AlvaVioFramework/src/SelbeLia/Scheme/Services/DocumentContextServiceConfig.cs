/*
 * Declares an empty ItemServiceConfig subclass whose attribute ties its XML serialization to
 * PersistDocumentContextServiceConfig.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.Services
{
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistDocumentContextServiceConfig))]
    public class DocumentContextServiceConfig : ItemServiceConfig
    {
    }
}
