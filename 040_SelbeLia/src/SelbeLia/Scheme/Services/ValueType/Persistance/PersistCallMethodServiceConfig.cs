/*
 * Empty persistence class serialized under XML root CallMethodService; every member comes from the
 * base.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.ValueType.Persistance
{
	[XmlRoot("CallMethodService")]
	public class PersistCallMethodServiceConfig : PersistServiceBaseConfig
	{
	}
}
