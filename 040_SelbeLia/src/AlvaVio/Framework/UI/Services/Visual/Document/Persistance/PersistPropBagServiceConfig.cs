/*
 * Empty serializable config subclass whose XML root element is named PropBagService.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	[XmlRoot("PropBagService")]
	public class PersistPropBagServiceConfig : PersistServiceBaseConfig { }
}
