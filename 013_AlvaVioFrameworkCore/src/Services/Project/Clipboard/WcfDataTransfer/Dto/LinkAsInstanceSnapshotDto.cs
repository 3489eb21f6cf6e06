/*
 * Converts a link-as-instance snapshot to and from its data contract. Plain names are copied field
 * by field. The children snapshot goes through the items snapshot helpers in both directions, and
 * the links node path uses the shared ItemXPath node conversion.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	public static class LinkAsInstanceSnapshotDtoHelper
	{
		#region Public methods

		/// <summary>
		/// Returns null for a null snapshot; the children and the path are set on the DTO only when
		/// present.
		/// </summary>
		public static LinkAsInstanceSnapshotDto ToDto(this LinkAsInstanceSnapshot snapshot, ProjectInstance projectInstance)
		{
			if (snapshot == null) { return null; }
			var dto = new LinkAsInstanceSnapshotDto();
			dto.TypeName = snapshot.TypeName;
			dto.InLinkTypeName = snapshot.InLinkTypeName;
			dto.OutLinkTypeName = snapshot.OutLinkTypeName;
			dto.VirtualFullName = snapshot.VirtualFullName;
			dto.VirtualTypeName = snapshot.VirtualTypeName;
			// The children form a full items snapshot, so this recurses through
			// ItemsSnapshotDtoHelper and can carry nested roots and external items.
			if (snapshot.ChildrenSnapshot != null)
			{
				dto.ChildrenSnapshotDto = snapshot.ChildrenSnapshot.ToDto(projectInstance);
			}
			if (snapshot.LinksNodePath?.Nodes != null)
			{
				dto.LinksNodePath = ExternalItemSnapshotDtoHelper.ConvertNodesToDto(snapshot.LinksNodePath?.Nodes);
				// The start flag travels only with a path: without a path the DTO keeps false. On
				// the DTO it is named StartLinksNodePathFromNewItem.
				dto.StartLinksNodePathFromNewItem = snapshot.StartLinksNodePathFromCopiedItem;
			}
			return dto;
		}

		/// <summary>
		/// Returns null for a null DTO; children and path stay unset when absent, so the snapshot
		/// mirrors what ToDto produced.
		/// </summary>
		public static LinkAsInstanceSnapshot ToSnapshot(this LinkAsInstanceSnapshotDto dto, ProjectInstance projectInstance)
		{
			if (dto == null) { return null; }
			var snapshot = new LinkAsInstanceSnapshot();
			snapshot.TypeName = dto.TypeName;
			snapshot.InLinkTypeName = dto.InLinkTypeName;
			snapshot.OutLinkTypeName = dto.OutLinkTypeName;
			snapshot.VirtualFullName = dto.VirtualFullName;
			snapshot.VirtualTypeName = dto.VirtualTypeName;
			if (dto.ChildrenSnapshotDto != null)
			{
				snapshot.ChildrenSnapshot = dto.ChildrenSnapshotDto.ToSnapshot(projectInstance);
			}
			if (dto.LinksNodePath != null)
			{
				// The path comes back as a relative ItemXPath built from the node DTOs, and the
				// flag goes back into StartLinksNodePathFromCopiedItem.
				snapshot.LinksNodePath = ItemXPath.GetRelativePath(dto.LinksNodePath);
				snapshot.StartLinksNodePathFromCopiedItem = dto.StartLinksNodePathFromNewItem;
			}
			return snapshot;
		}

		#endregion
	}

	[DataContract]
	public class LinkAsInstanceSnapshotDto
	{
		[DataMember]
		public ItemsSnapshotDto ChildrenSnapshotDto { get; set; }
		[DataMember]
		public ItemXPathNodeDto[] LinksNodePath { get; set; }
		[DataMember]
		public bool StartLinksNodePathFromNewItem { get; set; }
		[DataMember]
		public string VirtualFullName { get; set; }
		[DataMember]
		public string TypeName { get; set; }
		[DataMember]
		public string VirtualTypeName { get; set; }
		[DataMember]
		public string InLinkTypeName { get; set; }
		[DataMember]
		public string OutLinkTypeName { get; set; }
	}
}
