/*
 * Maps one error code to its text; both are stored as XML attributes.
 */
using System.Xml.Serialization;

namespace AlvaVio.Library
{
	public class ErrorDescription
	{
		[XmlAttribute]
		public int Code;
		[XmlAttribute]
		public string Description;
	}
}
