using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ChangeProcStateResponse : IWcfResponse
    {
        [DataMember]
        public ProcInfo ProcInfo { get; set; }
    }
}
