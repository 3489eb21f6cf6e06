/*
 * Serializable reference to a path-finding rule: TypeName is stored as an XML attribute, and Load
 * resolves it through TypesManager and instantiates it as a TraceRule.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
	public class PersistConnectionRule
	{
		[XmlAttribute]
		[DisplayName("Класс правила поиска пути")]
		public string TypeName { get; set; }

		public TraceRule Load()
		{
			if(!string.IsNullOrEmpty(TypeName))
			{
				var type = TypesManager.Instance.ResolveType(TypeName);
				var rule = ObjectFactory.CreateInstance(type) as TraceRule;
				return rule;
			}
			return null;
		}
	}
}
