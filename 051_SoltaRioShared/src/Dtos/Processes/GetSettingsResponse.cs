using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class GetSettingsResponse : IWcfResponse
    {
        [DataMember]
        public SettingsInfo CurrentSettings { get; set; }
    }
}
