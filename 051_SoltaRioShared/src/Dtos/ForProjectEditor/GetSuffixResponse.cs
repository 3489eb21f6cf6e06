/*
 * Response data contract whose only serialized member is Suffix.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.ForProjectEditor
{
    [DataContract]
    public class GetSuffixResponse : IWcfResponse
    {
        [DataMember]
        public string Suffix { get; set; }
    }
}
