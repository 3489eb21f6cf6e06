using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Ping
{
    /// <summary>
    /// Replaces the changeable part of the ping reply.
    /// </summary>
    [DataContract]
    public class ChangePingMessageRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string NewMessage { get; set; }
    }
}
