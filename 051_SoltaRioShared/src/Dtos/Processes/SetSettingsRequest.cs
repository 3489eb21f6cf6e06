/*
 * Request data contract that carries new SettingsInfo, a token, and two flags: SaveOnServiceSide
 * and ResetProcesses.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class SetSettingsRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public SettingsInfo NewSettings { get; set; }
        [DataMember]
        public bool SaveOnServiceSide { get; set; }
        [DataMember]
        public bool ResetProcesses { get; set; }
    }
}
