using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	/// <summary />
	[XmlRoot("SelfDragService")]
	public class PersistSelfDragServiceConfig : PersistDragServiceConfig
	{
	}
}
