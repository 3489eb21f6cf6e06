/*
 * Serves as the root of a types XML file, a Types element. Each ProjectType, ItemType, LinkType,
 * PropertyType, StoreType, VisualType and ProjectTemplate child becomes the matching
 * PersistTypeBase subclass, kept in one list in document order. TypeReference and TypeConverter
 * children go into their own lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	[XmlRoot("Types")]
	public class PersistTypesFile
	{
		[XmlElement("ProjectType", typeof(PersistProjectType))]
		[XmlElement("ItemType", typeof(PersistItemType))]
		[XmlElement("LinkType", typeof(PersistLinkType))]
		[XmlElement("PropertyType", typeof(PersistPropertyType))]
		[XmlElement("StoreType", typeof(PersistStoreType))]
		[XmlElement("VisualType", typeof(PersistVisualType))]
		[XmlElement("ProjectTemplate", typeof(PersistProjectTemplateType))]
		public List<PersistTypeBase> Types;

		[XmlElement("TypeReference")]
		public List<TypeReference> TypeReferences;

		[XmlElement("TypeConverter")]
		public List<PersistTypeConverterDef> TypeConverterDefs;
	}
}
