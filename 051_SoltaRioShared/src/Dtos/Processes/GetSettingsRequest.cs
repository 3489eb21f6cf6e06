using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class GetSettingsRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
    }
}
