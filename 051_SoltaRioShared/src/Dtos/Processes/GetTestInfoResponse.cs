using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class GetTestInfoResponse : IWcfResponse
    {
        [DataMember]
        public string TestInfo { get; set; }
    }
}
