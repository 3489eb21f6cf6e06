/*
 * Converts property snapshots to and from data contracts by going through the XML file store's
 * persist property types. A value first becomes a persist property, and its concrete kind decides
 * whether it travels as a plain string or as serialized XML. On the way back the matching persist
 * property is rebuilt and asked to create the snapshot.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store.XmlFileStore.Persistance;
using AlvaVio.Library.Extensions;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	public static class PropertyDtoHelper
	{
		#region Public methods

		/// <summary>
		/// Throws for any DTO that is neither a string-valued nor an XML-valued property DTO.
		/// </summary>
		public static PropertySnapshot ToSnapshot(this PropertyDto propDto)
		{
			PropertyType propertyType = TypesManager.Instance.GetPropertyType(propDto.TypeName);
			if (propDto is StringValuePropertyDto)
			{
				var stringValuePropDto = propDto as StringValuePropertyDto;
				var persistProperty = new PersistStringProperty
				{
					StringValue = stringValuePropDto.StringValue,
					TypeName = propDto.TypeName,
					ValueVersion = -1
				};
				var propertySnapshot = persistProperty.CreateSnapshot();
				return propertySnapshot;
			}
			else if (propDto is XmlValuePropertyDto)
			{
				var xmlValuePropDto = propDto as XmlValuePropertyDto;
				var persistProperty = new PersistXmlProperty
				{
					XmlValue = xmlValuePropDto.GetXmlElement(),
					TypeName = propDto.TypeName,
					ValueVersion = -1
				};
				var propertySnapshot = persistProperty.CreateSnapshot();
				return propertySnapshot;
			}
			else
			{
				throw new Exception("Could not create property snapshot: " + propDto?.TypeName);
			}
		}

		public static PropertyDto ToDto(this PropertySnapshot propSnapshot)
		{
			// PersistProperty.Create picks the persist kind for the value and property type; only
			// the string and XML kinds can be sent, and any other kind throws.
			PersistProperty persistProperty = PersistProperty.Create(propSnapshot.Value, propSnapshot.PropertyType, -1);
			if (persistProperty is PersistStringProperty)
			{
				var stringValue = (persistProperty as PersistStringProperty).StringValue;
				return new StringValuePropertyDto
				{
					TypeName = propSnapshot.PropertyType.TypeName,
					StringValue = stringValue
				};
			}
			else if (persistProperty is PersistXmlProperty)
			{
				var xmlValue = (persistProperty as PersistXmlProperty).XmlValue;
				return new XmlValuePropertyDto
				{
					TypeName = propSnapshot.PropertyType.TypeName,
					XmlValueString = xmlValue.OuterXml
				};
			}
			else
			{
				throw new Exception(string.Format("Could not create property dto: {0}", propSnapshot?.PropertyType));
			}
		}

		#endregion
	}


	/// <summary>
	/// Base contract holding only the type name; the value lives in the string or XML subclass,
	/// which the known types let the serializer restore.
	/// </summary>
	[DataContract]
	[KnownType(typeof(StringValuePropertyDto))]
	[KnownType(typeof(XmlValuePropertyDto))]
	public class PropertyDto
	{
		[DataMember]
		public string TypeName { get; set; }
	}
}
