/*
 * Data contract for one step of an ItemXPath: ConvertNodesToDto copies the node type and ref name
 * into it, and GetRelativePath reads them back.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Extensions;
using System.Runtime.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
	[DataContract]
	public class ItemXPathNodeDto
	{
		[DataMember]
		public ItemXPath.NodeType NodeType { get; set; }
		[DataMember]
		public string RefName { get; set; }
	}
}
