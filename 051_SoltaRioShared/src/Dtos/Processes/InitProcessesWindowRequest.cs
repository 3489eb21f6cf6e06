/*
 * Request data contract whose only serialized member is Token.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class InitProcessesWindowRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
    }
}
