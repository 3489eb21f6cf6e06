/*
 * Property type description whose public fields serialize as XML attributes named after the
 * fields, while the computed scope getter is left out of serialization.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace FB.TreeStruct.Properties
{
	/// <summary>Тип свойства.</summary>
	public class PropertyType
	{
		[XmlAttribute]
		public int PropID;

		[XmlAttribute]
		public PropertyCategory Category;

		[XmlAttribute]
		public string Name;

		[XmlAttribute]
		public string Description;

		[XmlAttribute]
		public string Type;

		[XmlAttribute]
		public PropertyScope Scope;

		[XmlAttribute]
		public string DefaultValue;

		[XmlAttribute]
		public bool Refresh;

		[XmlIgnore]
		public PropertyScope PropertyScope
		{
			get
			{
				// A scope left at the enum's default value falls back to PropertyScope.Default.
				return Scope == default(PropertyScope) ? PropertyScope.Default : Scope;
			}
		}
	}
}
