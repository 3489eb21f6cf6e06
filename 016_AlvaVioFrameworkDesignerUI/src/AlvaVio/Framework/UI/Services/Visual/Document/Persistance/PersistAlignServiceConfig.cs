using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	/// <summary />
	public class PersistAlignServiceConfig : PersistServiceBaseConfig
	{
	}

	/// <summary />
	[XmlRoot("Designer.AlignCanvasService")]
	public class PersistAlignCanvasServiceConfig : PersistAlignServiceConfig
	{
	}
}
