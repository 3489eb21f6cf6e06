/*
 * Writes a readable text dump of an items snapshot DTO to a file. It lists each root item tree and
 * then the item of each external entry. Each item prints its ref name, id, type, link type and
 * inner type, and children recurse with a deeper dot indent kept in a static field.
 */
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Library.Extensions;
using System.IO;
using System.Text;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Testing
{
	public static class TestingDtoHelper
	{
		/// <summary>
		/// Indent shared across the recursion: each call adds ". " on entry and removes those two
		/// characters on exit, so an item two levels down prints with ". . ".
		/// </summary>
		private static string indent = "";

		#region Public methods

		public static void WriteToFile(ItemsSnapshotDto itemsDto, string fileName)
		{
			var text = ToText(itemsDto);
			File.WriteAllText(fileName, text);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Expects RootSnapshots and ExternalItems to be non-null, since both are enumerated
		/// directly.
		/// </summary>
		private static string ToText(this ItemsSnapshotDto itemsSnapshotDto)
		{
			var reportBuilder = new StringBuilder();

			reportBuilder.AppendLine("-------- ITEMS --------");
			foreach (var snapshot in itemsSnapshotDto.RootSnapshots)
			{
				AppendItemSnapshotDto(snapshot, reportBuilder);
			}
			reportBuilder.AppendLine("-------- EXTERNALITEMS ITEMS --------");
			foreach (var externalSnapshot in itemsSnapshotDto.ExternalItems)
			{
				AppendItemSnapshotDto(externalSnapshot.Snapshot, reportBuilder);
			}

			return reportBuilder.ToString();
		}

		/// <summary>
		/// Links and Childs are enumerated directly, so they must be non-null arrays in the DTO
		/// being dumped.
		/// </summary>
		private static void AppendItemSnapshotDto(ItemSnapshotDto i, StringBuilder x)
		{
			indent += ". ";
			x.AppendLine(indent + "---- item snapshot DTO ----");
			x.AppendLine(indent + "ItemFullRefName: " + i.ItemFullRefName);
			x.AppendLine(indent + "ItemId: " + i.ItemId.ToString());
			x.AppendLine(indent + "ItemTypeName: " + i.ItemTypeName);
			x.AppendLine(indent + "LINKS: ");
			foreach (var link in i.Links)
			{
				x.AppendLine(indent + ". LinkTypeName: " + link.LinkTypeName);
				x.AppendLine(indent + ". link.InnerType: " + link.InnerType.ToString());
				x.AppendLine(indent + ". has link.LinkAsInstanceSnapshot: " + (link.LinkAsInstanceSnapshot != null).ToString());
				// Links without a link-as-instance part still print this line, because the
				// null-conditional passes null on to ToSomeString.
				x.AppendLine(indent + ". LINKASINSTANCE.: " + link.LinkAsInstanceSnapshot?.VirtualFullName.ToSomeString());
			}
			foreach (var child in i.Childs)
			{
				AppendItemSnapshotDto(child, x);
			}
			// Restores the indent of the caller's level so that siblings print at the same depth.
			indent = indent.Substring(0, indent.Length - 2);
		}

		#endregion Private methods
	}
}
