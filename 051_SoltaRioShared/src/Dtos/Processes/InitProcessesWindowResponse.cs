using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    /// <summary>
    /// The process list and recorded exit codes a client shows when its processes window opens.
    /// </summary>
    [DataContract]
    public class InitProcessesWindowResponse : IWcfResponse
    {
        [DataMember]
        public ProcInfo[] ProcessesInfo { get; set; }
        [DataMember]
        public ReturnCodeInfo[] ReturnCodeInfos { get; set; }
    }
}
