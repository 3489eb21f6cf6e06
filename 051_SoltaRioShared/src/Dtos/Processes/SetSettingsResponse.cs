/*
 * Response data contract with Success and IsProcessesUpdated flags and NewProcessesInfo and
 * ReturnCodeInfos arrays.
 */
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class SetSettingsResponse : IWcfResponse
    {
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public bool IsProcessesUpdated { get; set; }

        [DataMember]
        public ProcInfo[] NewProcessesInfo { get; set; }
        [DataMember]
        public ReturnCodeInfo[] ReturnCodeInfos { get; set; }
    }
}
