/*
 * Empty persistence class serialized under XML root OpenWindowService; every member comes from the
 * base.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.ValueType.Persistance
{
	[XmlRoot("OpenWindowService")]
	public class PersistOpenWindowServiceConfig : PersistServiceBaseConfig
	{
	}
}
