/*
 * Carries an external item snapshot across the clipboard's data-contract boundary and back. ToDto
 * reduces the snapshot's link definition to a link type name plus an index, turns its parent path
 * into an array of node DTOs and converts the inner item snapshot. ToSnaphot reverses this: it
 * looks the link type up in TypesManager and picks the definition at that index. ConvertNodesToDto
 * turns any ItemXPath node list into node DTOs, and the link-as-instance conversion uses it as
 * well.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	/// <summary>
	/// The known-type list lets the data contract serializer accept the derived link endpoint and
	/// property DTOs nested inside Snapshot, whose fields are typed as their base classes.
	/// </summary>
	[DataContract]
    //#HACK. The same as on ItemSnapshotDto.
    [KnownType(typeof(InnerToInnerLinkEndpoints))]
	[KnownType(typeof(InnerToOuterLinkEndpoints))]
	[KnownType(typeof(OuterToInnerLinkEndpoints))]
	[KnownType(typeof(NotImplementedLinkEndpoints))]
	[KnownType(typeof(StringValuePropertyDto))]
	[KnownType(typeof(XmlValuePropertyDto))]
	public class ExternalItemSnapshotDto
	{
		[DataMember]
		public ItemSnapshotDto Snapshot { get; set; }

		[DataMember]
		public ItemXPathNodeDto[] ParentPath { get; set; }

		[DataMember]
		public string LinkTypeName { get; set; }

		[DataMember]
		public int LinkIndex { get; set; }

		[DataMember]
		public string FullRefName { get; set; }
	}


	public static class ExternalItemSnapshotDtoHelper
	{
		/// <summary>
		/// Returns null for a null input; otherwise Def must be set, because its link type name and
		/// index are read without a check.
		/// </summary>
		public static ExternalItemSnapshotDto ToDto(this ItemsSnapshot.ExternalItemSnapshot externalItemSnapshot, ProjectInstance projectInstance)
		{
			if (externalItemSnapshot == null) { return null; }
			// A missing parent path becomes an empty node array rather than null, so the DTO
			// always carries a ParentPath.
			var itemXPathNodesDto = ConvertNodesToDto(externalItemSnapshot.ParentPath?.Nodes);
			var itemSnapshotDto = externalItemSnapshot.Snapshot.ToDto(projectInstance);
			string linkTypeName = externalItemSnapshot.Def.LinkType.TypeName;
			int linkIndex = externalItemSnapshot.Def.LinkIndex;
			var fullRefName = externalItemSnapshot.FullRefName;

			return new ExternalItemSnapshotDto
			{
				LinkIndex = linkIndex,
				LinkTypeName = linkTypeName,
				ParentPath = itemXPathNodesDto,
				Snapshot = itemSnapshotDto,
				FullRefName = fullRefName
			};
		}
		

		/// <summary>
		/// Copies each node's type and ref name in order; a null sequence yields an empty array.
		/// </summary>
		public static ItemXPathNodeDto[] ConvertNodesToDto(IEnumerable<ItemXPath.Node> nodes)
		{
			if (nodes == null) { return new ItemXPathNodeDto[0]; }
			var itemXPathNodesDto = nodes
				.Where(x => true)
				.Select(x => new ItemXPathNodeDto
				{
					NodeType = x.Type,
					RefName = x.RefName
				}).ToArray();
			return itemXPathNodesDto;
		}

		[Conditional("DEBUG")]
		private static void ThrowIfInDebug(string exceptionMessage)
		{
			throw new Exception(exceptionMessage);
		}

		/// <summary>
		/// Rebuilds the external item from the DTO: it resolves the definition from name and index,
		/// turns the path back into a relative ItemXPath and constructs the item snapshot against
		/// the target items snapshot and project.
		/// </summary>
		public static ItemsSnapshot.ExternalItemSnapshot ToSnaphot(this ExternalItemSnapshotDto dto, ItemsSnapshot itemsSnapshot, ProjectInstance projectInstance)
		{
			LinkType linkType = TypesManager.Instance.GetLinkType(dto.LinkTypeName);
			// LinkIndex must be a valid index into the external item list of the named link type;
			// an index of 1, for example, picks its second definition.
			LinkType.ExternalItemDef linkTypeExternalItemDef = linkType.ExternalItems[dto.LinkIndex];
			ItemXPath parentPath = ItemXPath.GetRelativePath(dto.ParentPath);
			var snapshot = new ItemsSnapshot.ExternalItemSnapshot
			{
				Def = linkTypeExternalItemDef,
				ParentPath = parentPath,
				Snapshot = new ItemSnapshot(dto.Snapshot, itemsSnapshot, projectInstance),
				FullRefName = dto.FullRefName
			};
			return snapshot;
		}
	}
}
