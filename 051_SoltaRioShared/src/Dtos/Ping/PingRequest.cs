using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Ping
{
    /// <summary>
    /// The message is echoed back in the ping reply.
    /// </summary>
    [DataContract]
    public class PingRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string Message { get; set; }
    }
}
