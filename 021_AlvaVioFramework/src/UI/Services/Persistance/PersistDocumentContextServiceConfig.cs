using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.UI.Services.DocumentContext;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    /// <summary>
    /// XML settings for the document context service; it adds no fields beyond the base
    /// configuration.
    /// </summary>
    [XmlRoot("DocumentContextService")]
    public class PersistDocumentContextServiceConfig : PersistServiceBaseConfig
    {
    }
}
