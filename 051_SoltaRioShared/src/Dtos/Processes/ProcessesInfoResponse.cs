/*
 * Response data contract listing process info and return codes.
 */
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProcessesInfoResponse : IWcfResponse
    {
        [DataMember]
        public ProcInfo[] ProcessesInfo { get; set; }
        [DataMember]
        public ReturnCodeInfo[] ReturnCodeInfos { get; set; }
        /// <summary>
        /// The true default applies to objects built in code; DataContractSerializer runs no
        /// initializers when reading.
        /// </summary>
        [DataMember]
        public bool IsWorkFolderValid { get; set; } = true;
    }
}
