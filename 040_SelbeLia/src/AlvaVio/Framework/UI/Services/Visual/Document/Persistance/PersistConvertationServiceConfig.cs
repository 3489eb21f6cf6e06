/*
 * Empty serializable config whose only addition is the XML root element name
 * SelbeLia.View.ConvertationService.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
    [XmlRoot("SelbeLia.View.ConvertationService")]
	public class PersistConvertationServiceConfig : PersistServiceBaseConfig { }
}
