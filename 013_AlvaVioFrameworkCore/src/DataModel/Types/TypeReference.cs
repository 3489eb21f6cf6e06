using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Алиас .NET типа, по которому он доступен из XML и выражений
	/// </summary>
	public class TypeReference
	{
		[XmlAttribute]
		public string Alias;

		[XmlAttribute]
		public string Type;

		/// <summary>
		/// Файл, в котором описан алиас
		/// </summary>
		[XmlIgnore]
		public string Scope;

		public override string ToString()
		{
			return Alias + " = " + Type;
		}
	}
}
