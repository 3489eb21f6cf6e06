/*
 * Holds error code descriptions that XmlSerializer reads from an XML resource embedded in an
 * assembly, and looks up their text by code. The first lookup copies Items into a hashtable, and
 * later lookups reuse it.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace AlvaVio.Library
{
	[XmlRoot]
	public class ErrorsDescriptions
	{
		[SuppressMessage("Microsoft.Design", "CA1819:PropertiesShouldNotReturnArrays")]
		[XmlElement("ErrorDescription")]
		public ErrorDescription[] Items;
		private Hashtable _descriptionByCode;

		private Hashtable DescriptionByCode
		{
			get
			{
				if (_descriptionByCode == null)
				{
					_descriptionByCode = new Hashtable();
					// The table is built only once, so later changes to Items are not seen. A
					// repeated code makes Hashtable.Add throw.
					foreach (ErrorDescription item in Items)
					{
						_descriptionByCode.Add(item.Code, item.Description);
					}
				}
				return _descriptionByCode;
			}
		}

		public string GetDescriptionByCode(int code)
		{
			object description = DescriptionByCode[code];
			// An unknown code falls back to its hex text; for example, 255 gives "ff".
			return description == null ? code.ToString("x") : (string)description;
		}

		public static ErrorsDescriptions Load(Type nearType, string fileName)
		{
			Assembly ass = Assembly.GetAssembly(nearType);
			// The resource name is scoped by the namespace of nearType.
			using (Stream stream = ass.GetManifestResourceStream(nearType, fileName))
			{
				XmlTextReader xmlReader = null;
				try
				{
					xmlReader = new XmlTextReader(stream);
					xmlReader.XmlResolver = null;

					return (ErrorsDescriptions)new XmlSerializer(typeof(ErrorsDescriptions)).Deserialize(xmlReader);
				}
				finally
				{
					if (xmlReader != null) xmlReader.Close();
				}
			}
		}
	}

}
