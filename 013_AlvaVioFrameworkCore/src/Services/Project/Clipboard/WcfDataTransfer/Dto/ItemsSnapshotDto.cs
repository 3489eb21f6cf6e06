/*
 * Defines the top-level clipboard payload: the root item snapshots, the external items they refer
 * to and the AddChilds flag. ToDto converts every root and every external item through their
 * helpers. ToSnapshot hands the whole DTO to an ItemsSnapshot constructor, which rebuilds the
 * snapshot from it.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	public static class ItemsSnapshotDtoHelper
	{
		public static ItemsSnapshotDto ToDto(this ItemsSnapshot itemsSnapshot, ProjectInstance projectInstance)
		{
			// Returns null when there is nothing to copy, that is when the snapshot or its root
			// list is missing.
			if (itemsSnapshot?.RootSnapshots == null) { return null; }
			var itemsSnapshotDto = new ItemsSnapshotDto();
			var rootSnapshotDtos = new List<ItemSnapshotDto>();
			foreach (var snapshot in itemsSnapshot.RootSnapshots)
			{
				var itemSnapshotDto = snapshot.ToDto(projectInstance);
				rootSnapshotDtos.Add(itemSnapshotDto);
			}
			itemsSnapshotDto.RootSnapshots = rootSnapshotDtos.ToArray();
			itemsSnapshotDto.AddChilds = itemsSnapshot.AddChilds;
			// ExternalItems is left null, not empty, when the source has none; the roots and
			// AddChilds are already set at this point.
			if (itemsSnapshot?.ExternalItems == null) { return itemsSnapshotDto; }
			var externalItemSnapshotDtos = new List<ExternalItemSnapshotDto>();
			foreach (var extItemSnapshot in itemsSnapshot.ExternalItems)
			{
				var extItemSnapshotDto = extItemSnapshot.ToDto(projectInstance);
				externalItemSnapshotDtos.Add(extItemSnapshotDto);
			}
			itemsSnapshotDto.ExternalItems = externalItemSnapshotDtos.ToArray();
			return itemsSnapshotDto;
		}

		/// <summary>
		/// The conversion itself lives in the ItemsSnapshot constructor that takes this DTO and the
		/// project.
		/// </summary>
		public static ItemsSnapshot ToSnapshot(this ItemsSnapshotDto dto, ProjectInstance projectInstance)
		{		
			var snapshot = new ItemsSnapshot(dto, projectInstance);
			return snapshot;
		}
	}

	/// <summary>
	/// The known types reach down to the link endpoints and property DTOs nested inside the item
	/// DTOs of both arrays.
	/// </summary>
	[DataContract]
	//#HACK. Seems like Wcf can not transfer a class with base and derived classes.
	[KnownType(typeof(InnerToInnerLinkEndpoints))]
	[KnownType(typeof(InnerToOuterLinkEndpoints))]
	[KnownType(typeof(OuterToInnerLinkEndpoints))]
	[KnownType(typeof(NotImplementedLinkEndpoints))]
	[KnownType(typeof(StringValuePropertyDto))]
	[KnownType(typeof(XmlValuePropertyDto))]
	public class ItemsSnapshotDto
	{
		[DataMember]
		public ExternalItemSnapshotDto[] ExternalItems { get; set; }

		[DataMember]
		public bool AddChilds { get; set; }

		[DataMember]
		public ItemSnapshotDto[] RootSnapshots { get; set; }
	}
}
