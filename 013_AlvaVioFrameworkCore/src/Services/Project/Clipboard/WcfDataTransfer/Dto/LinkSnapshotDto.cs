/*
 * Moves links across the clipboard boundary and picks an endpoint form from the link's inner type.
 * Endpoints inside the copied set keep their numeric ids. An endpoint outside it is sent as that
 * item's full name, looked up through the project on the way out and searched by display name
 * under the root item on the way back. TryToSnapshot reports whether a link could be rebuilt, and
 * ToSnapshot wraps it and yields null on failure.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Extensions;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	public static class LinkSnapshotDtoHelper
	{
		#region Public methods

		public static LinkSnapshotDto ToDto(this LinkSnapshot linkSnapshot, ProjectInstance projectInstance)
		{
			if (linkSnapshot == null) { return null; }
			var dto = new LinkSnapshotDto();
			dto.InnerType = linkSnapshot.InnerType;
			dto.LinkTypeName = linkSnapshot.LinkType.TypeName;
			dto.RecoveryDialogIgnoreLink = linkSnapshot.RecoveryDialogIgnoreLink; 
			dto.LinkAsInstanceSnapshot = linkSnapshot.LinkAsInstance?.ToDto(projectInstance);
			dto.UseLinksRecovery = linkSnapshot.UseLinksRecovery;
			// Inner keeps both ids, InnerToOuter keeps the source id and swaps the target id for a
			// name, and OuterToInner does the reverse. None and any other value get an endpoint
			// object with no data.
			switch (linkSnapshot.InnerType)
			{
				case InnerLinkType.Inner:
					dto.Endpoints = new InnerToInnerLinkEndpoints
					{
						SourceId = linkSnapshot.SourceId,
						TargetId = linkSnapshot.TargetId
					};
					break;
				case InnerLinkType.InnerToOuter:
					dto.Endpoints = new InnerToOuterLinkEndpoints
					{
						SourceId = linkSnapshot.SourceId,
						TargetFullName = projectInstance?.ItemById(linkSnapshot.TargetId, RequestMode.WaitRequest)?.FullName
					};
					break;
				case InnerLinkType.OuterToInner:
					dto.Endpoints = new OuterToInnerLinkEndpoints
					{
						SourceFullName = projectInstance?.ItemById(linkSnapshot.SourceId, RequestMode.WaitRequest)?.FullName,
						TargetId = linkSnapshot.TargetId
					};
					break;
				case InnerLinkType.None:
				default:
					dto.Endpoints = new NotImplementedLinkEndpoints();
					break;
			}

			return dto;
		}

		public static bool TryToSnapshot(this LinkSnapshotDto dto, ProjectInstance projectInstance, out LinkSnapshot snapshot)
		{
			// A project is needed because outer endpoints are resolved against its root item;
			// without one the method fails before reading the DTO.
			if (projectInstance == null) { snapshot = null; return false; }
			LinkType linkType = TypesManager.Instance.GetLinkType(dto.LinkTypeName);
			InnerLinkType innerType = dto.InnerType;
			bool recoveryDialogIgnoreLink = dto.RecoveryDialogIgnoreLink;
			bool useLinksRecovery = dto.UseLinksRecovery;
			LinkAsInstanceSnapshot linkAsInstanceSnapshot = dto.LinkAsInstanceSnapshot?.ToSnapshot(projectInstance);

			long sourceId = 0;
			long targetId = 0;
			bool success = true;
			string notFoundIdItemName = null;

			switch (dto.InnerType)
			{
				case InnerLinkType.Inner:
					{
						// Endpoints must be the subclass that matches InnerType, because the
						// as-cast gives null otherwise and the next line throws.
						var endpoints = dto.Endpoints as InnerToInnerLinkEndpoints;
						sourceId = endpoints.SourceId;
						targetId = endpoints.TargetId;
					}
					break;
				case InnerLinkType.InnerToOuter:
					{
						var endpoints = dto.Endpoints as InnerToOuterLinkEndpoints;
						sourceId = endpoints.SourceId;
						// The target is searched by full display name among the children of the
						// project's root item.
						var targerItemLinkedAsInstance = projectInstance.RootItem.FindChildByFullDisplayName(endpoints.TargetFullName);
						if (targerItemLinkedAsInstance != null)
						{
							targetId = targerItemLinkedAsInstance.Id;
						}
						else
						{
							// An unresolved name leaves the id at 0 and records the name in
							// notFoundIdItemName, but the result still counts as success. The link
							// snapshot is built anyway and carries the missing name.
							notFoundIdItemName = endpoints.TargetFullName;
						}
					}
					break;
				case InnerLinkType.OuterToInner:
					{
						var endpoints = dto.Endpoints as OuterToInnerLinkEndpoints;
						targetId = endpoints.TargetId;
						var sourceItemLinkedAsInstance = projectInstance.RootItem.FindChildByFullDisplayName(endpoints.SourceFullName);
						if (sourceItemLinkedAsInstance != null)
						{
							sourceId = sourceItemLinkedAsInstance.Id;
						}
						else
						{
							notFoundIdItemName = endpoints.SourceFullName;
						}
					}
					break;
				case InnerLinkType.None:
				default:
					// Only None or an unknown inner type makes the method fail and return a null
					// snapshot.
					success = false;
					break;
			}
			snapshot = success ? new LinkSnapshot(linkType, sourceId, targetId, innerType, recoveryDialogIgnoreLink, linkAsInstanceSnapshot, notFoundIdItemName,
								useLinksRecovery) : null;
			return success;
		}

		/// <summary>
		/// Returns null whenever TryToSnapshot fails, so callers cannot tell a missing project from
		/// an unsupported inner type.
		/// </summary>
		public static LinkSnapshot ToSnapshot(this LinkSnapshotDto dto, ProjectInstance projectInstance)
		{
			dto.TryToSnapshot(projectInstance, out LinkSnapshot snapshot);
			return snapshot;
		}

		#endregion
	}

	/// <summary>
	/// Endpoints is typed as the base LinkEndpoints, so each concrete endpoint class must be known
	/// to the serializer to round-trip.
	/// </summary>
	[DataContract]
	//#HACK. Seems like Wcf can not transfer a class with base and derived classes.
	[KnownType(typeof(InnerToInnerLinkEndpoints))]
	[KnownType(typeof(InnerToOuterLinkEndpoints))]
	[KnownType(typeof(OuterToInnerLinkEndpoints))]
	[KnownType(typeof(NotImplementedLinkEndpoints))]
	public class LinkSnapshotDto
	{
		[DataMember]
		public string LinkTypeName { get; set; }
		[DataMember]
		public bool UseLinksRecovery { get; set; }
		[DataMember]
		public LinkEndpoints Endpoints { get; set; }
		[DataMember]
		public InnerLinkType InnerType { get; set; }
		[DataMember]
		public bool RecoveryDialogIgnoreLink { get; set; }
		[DataMember]
		public LinkAsInstanceSnapshotDto LinkAsInstanceSnapshot { get; set; }
	}

	/// <summary>
	/// Empty base of the endpoint forms: which subclass is present, not a field, tells what
	/// endpoint data a link carries.
	/// </summary>
	[DataContract]
	//#HACK. The same as on ItemsSnapshotDto.
	[KnownType(typeof(InnerToInnerLinkEndpoints))]
	[KnownType(typeof(InnerToOuterLinkEndpoints))]
	[KnownType(typeof(OuterToInnerLinkEndpoints))]
	[KnownType(typeof(NotImplementedLinkEndpoints))]
	public class LinkEndpoints
	{ }

	/// <summary>
	/// Used when both ends are inside the copied set, so both are plain item ids.
	/// </summary>
	[DataContract]
	public class InnerToInnerLinkEndpoints : LinkEndpoints
	{
		[DataMember]
		public long SourceId { get; set; }
		[DataMember]
		public long TargetId { get; set; }

	}

	/// <summary>
	/// Used when only the source is inside the copied set; the target is identified by name.
	/// </summary>
	[DataContract]
	public class InnerToOuterLinkEndpoints : LinkEndpoints
	{
		[DataMember]
		public long SourceId { get; set; }
		[DataMember]
		public string TargetFullName { get; set; }
	}

	/// <summary>
	/// Used when only the target is inside the copied set; the source is identified by name.
	/// </summary>
	[DataContract]
	public class OuterToInnerLinkEndpoints : LinkEndpoints
	{
		[DataMember]
		public string SourceFullName { get; set; }
		[DataMember]
		public long TargetId { get; set; }
	}

	/// <summary>
	/// Sent for links whose inner type is None or unknown; reading one back makes TryToSnapshot
	/// fail.
	/// </summary>
	[DataContract]
	public class NotImplementedLinkEndpoints : LinkEndpoints
	{ }
}
