/*
 * Data contract that carries a property value as a plain string, adding one serialized member to
 * PropertyDto.
 */
using System.Runtime.Serialization;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto
{
    [DataContract]
    public class StringValuePropertyDto : PropertyDto
    {
        [DataMember] public string StringValue { get; set; }
    }
}
