using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Постоянный класс типа 'UsageDocumentServiceConfig'.
    /// </summary>
    [XmlRoot("UsageDocumentService")]
    public class PersistUsageDocumentServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string TypeLink;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (UsageDocumentServiceConfig)obj;
            if (!string.IsNullOrEmpty(TypeLink))
                config.TypeLink = TypesManager.Instance.GetLinkType(TypeLink);
        }
    }
}
