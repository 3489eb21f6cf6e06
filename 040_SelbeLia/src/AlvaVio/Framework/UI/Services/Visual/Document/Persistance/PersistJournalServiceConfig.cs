/*
 * Empty serializable config subclass that only fixes the XML root element as
 * SelbeLia.View.JournalService.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	[XmlRoot("SelbeLia.View.JournalService")]
	public class PersistJournalServiceConfig : PersistServiceBaseConfig { }
}
