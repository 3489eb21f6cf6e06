/*
 * Defines the data contract for one item in a copied tree and converts an ItemSnapshot into it.
 * The conversion copies the identity fields, hands links and properties to their own helpers and
 * recurses into children, so a whole subtree becomes one nested DTO.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	/// <summary>
	/// These known types let the serializer restore the derived endpoint and property DTOs held in
	/// Links and Props, whose element types are base classes.
	/// </summary>
	[DataContract]
	//#HACK. Seems like Wcf can not transfer a class with base and derived classes.
	[KnownType(typeof(InnerToInnerLinkEndpoints))]
	[KnownType(typeof(InnerToOuterLinkEndpoints))]
	[KnownType(typeof(OuterToInnerLinkEndpoints))]
	[KnownType(typeof(NotImplementedLinkEndpoints))]
	[KnownType(typeof(StringValuePropertyDto))]
	[KnownType(typeof(XmlValuePropertyDto))]
	public class ItemSnapshotDto
	{
		[DataMember]
		public ItemSnapshotDto[] Childs { get; set; }

		[DataMember]
		public LinkSnapshotDto[] Links { get; set; }

		[DataMember]
		public PropertyDto[] Props { get; set; }

		[DataMember]
		public string ItemTypeName { get; set; }

		[DataMember]
		public long ItemId { get; set; }
		[DataMember]
		public string ItemFullRefName { get; set; }
	}

	public static class ItemSnapshotDtoHelper
	{
		public static ItemSnapshotDto ToDto(this ItemSnapshot itemSnapshot, ProjectInstance projectInstance)
		{
			// Returns null for a null snapshot, which also applies to null entries met during the
			// recursion below.
			if (itemSnapshot == null) { return null; }
			var dto = new ItemSnapshotDto();
			dto.ItemId = itemSnapshot.ItemId;
			dto.ItemTypeName = itemSnapshot.ItemType.TypeName;
			dto.ItemFullRefName = itemSnapshot.ItemFullRefName;
			// Links, Props and Childs stay null when the source list is null rather than becoming
			// empty arrays, and each array keeps the source order.
			if (itemSnapshot.Links != null)
			{
				var linkDtos = new List<LinkSnapshotDto>();
				foreach (var linkSnapshot in itemSnapshot.Links)
				{
					var linkSnapshotDto = linkSnapshot.ToDto(projectInstance);
					linkDtos.Add(linkSnapshotDto);
				}
				dto.Links = linkDtos.ToArray();
			}
			if (itemSnapshot.Props != null)
			{
				var proprtyDtos = new List<PropertyDto>();
				foreach (var propertySnapshot in itemSnapshot.Props)
				{
					var propertyDto = propertySnapshot.ToDto();
					proprtyDtos.Add(propertyDto);
				}
				dto.Props = proprtyDtos.ToArray();
			}
			if (itemSnapshot.Childs != null)
			{
				var chidDtos = new List<ItemSnapshotDto>();
				foreach (var child in itemSnapshot.Childs)
				{
					// The recursion reaches every descendant; a null child becomes a null entry in
					// Childs.
					var itemSnapshotDto = ToDto(child, projectInstance);
					chidDtos.Add(itemSnapshotDto);
				}
				dto.Childs = chidDtos.ToArray();
			}
			return dto;
		}
	}
}
