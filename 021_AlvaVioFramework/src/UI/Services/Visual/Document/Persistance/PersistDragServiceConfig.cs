using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	/// <summary />
	[XmlRoot("DragService")]
	public class PersistDragServiceConfig : PersistServiceBaseConfig
	{
	}
}
