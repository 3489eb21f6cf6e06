/*
 * Declares a persistence config serialized under the XML root element DocumentContextService, with
 * no members beyond its base class.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    [XmlRoot("DocumentContextService")]
    public class PersistDocumentContextServiceConfig : PersistServiceBaseConfig
    {
    }
}
