using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Ping
{
    [DataContract]
    public class PingResponse : IWcfResponse
    {
        [DataMember]
        public string Message { get; set; }
    }
}
