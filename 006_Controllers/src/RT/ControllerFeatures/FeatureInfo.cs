/*
 * Describes controller feature options and parameters loaded by XmlSerializer from attributes,
 * with computed properties that map the text into enum values.
 */
using System;
using System.Xml.Serialization;

namespace Controllers.RT.ControllerFeatures
{
	public class FeatureOption
	{

		[XmlAttribute]
		public string Mask;
		[XmlAttribute]
		public string Code; 
		[XmlAttribute]
		public string Name;
		

		[XmlIgnore]
		public uint IntMask { get
		{
			// Strips "0x" and parses the rest as hex, so "0x10" gives 16. A missing Mask or
			// non-hex text throws.
			return uint.Parse(Mask.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
		}}
		[XmlIgnore]
		public FeatureOptions Option { get {return (FeatureOptions) IntMask;} }

		public override string ToString()
		{
			return Name;
		}

	}
	public class FeatureParameter
	{
		[XmlAttribute]
		public string Code;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string Subtype;
		[XmlAttribute]
		public string ModuleSubtype;
		/// <summary>
		/// Parses Code as a FeatureParameters name or number; an unknown code throws.
		/// </summary>
		[XmlIgnore]
		public FeatureParameters Parameter { get { return (FeatureParameters)Enum.Parse(typeof(FeatureParameters), Code); } }
		

		public override string ToString()
		{
			return Name;
		}
	}
}
