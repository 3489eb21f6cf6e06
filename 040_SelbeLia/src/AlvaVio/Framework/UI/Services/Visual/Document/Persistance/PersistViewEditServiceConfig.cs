/*
 * Empty serializable config subclass that only sets XML root element
 * SelbeLia.View.ViewEditService.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	[XmlRoot("SelbeLia.View.ViewEditService")]
	public class PersistViewEditServiceConfig : PersistServiceBaseConfig { }
}
