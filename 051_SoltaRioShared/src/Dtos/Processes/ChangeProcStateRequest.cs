/*
 * Request data contract that names one process instance by ProcName and InstanceNumber, with
 * NewState as the requested boolean state, plus a token.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ChangeProcStateRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string ProcName { get; set; }
        [DataMember]
        public bool NewState { get; set; }
        [DataMember]
        public int InstanceNumber { get; set; }
    }
}
