/*
 * Request data contract whose only serialized member is Token.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.ForProjectEditor
{
    [DataContract]
    public class GetSuffixRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
    }
}
