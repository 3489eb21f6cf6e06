/*
 * Writes a readable text dump of a live ItemsSnapshot to a file in the same layout as
 * TestingDtoHelper, but reads the snapshot objects. Type names come from ItemType and LinkType,
 * and each link shows only its type and link-as-instance name. Nesting depth is tracked in a
 * static indent string.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Library.Extensions;
using System.IO;
using System.Text;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Testing
{
	public static class TestingSnapshotHelper
	{
		/// <summary>
		/// Grows by ". " per nesting level and is trimmed by two characters when a call returns, so
		/// a root item prints with ". ".
		/// </summary>
		private static string indent = "";

		#region Public methods

		public static void WriteToFile(ItemsSnapshot itemsSnapshot, string fileName)
		{
			var text = ToText(itemsSnapshot);
			File.WriteAllText(fileName, text);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// RootSnapshots and ExternalItems must both be non-null, since both are enumerated
		/// directly.
		/// </summary>
		private static string ToText(this ItemsSnapshot itemsSnapshot)
		{
			var reportBuilder = new StringBuilder();

			reportBuilder.AppendLine("-------- ITEMS --------");
			foreach (var snapshot in itemsSnapshot.RootSnapshots)
			{
				AppendItemSnapshot(snapshot, reportBuilder);
			}
			reportBuilder.AppendLine("-------- EXTERNALITEMS ITEMS --------");
			foreach (var externalSnapshot in itemsSnapshot.ExternalItems)
			{
				AppendItemSnapshot(externalSnapshot.Snapshot, reportBuilder);
			}

			return reportBuilder.ToString();
		}

		/// <summary>
		/// Links and Childs must be non-null, and every link needs its LinkType, since all of them
		/// are dereferenced directly.
		/// </summary>
		private static void AppendItemSnapshot(ItemSnapshot i, StringBuilder x)
		{
			indent += ". ";
			x.AppendLine(indent + "---- item snapshot ----");
			x.AppendLine(indent + "ItemFullRefName: " + i.ItemFullRefName);
			x.AppendLine(indent + "ItemId: " + i.ItemId.ToString());
			x.AppendLine(indent + "ItemTypeName: " + i.ItemType.TypeName);
			x.AppendLine(indent + "LINKS: ");
			foreach (var link in i.Links)
			{
				x.AppendLine(indent + ". LinkTypeName: " + link.LinkType.TypeName);
				x.AppendLine(indent + ". LINKASINSTANCE.: " + link.LinkAsInstance?.VirtualFullName.ToSomeString());
			}
			foreach (var child in i.Childs)
			{
				AppendItemSnapshot(child, x);
			}
			indent = indent.Substring(0, indent.Length - 2);
		}

		#endregion Private methods
	}
}
