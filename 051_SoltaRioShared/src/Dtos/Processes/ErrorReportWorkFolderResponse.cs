/*
 * Response data contract returning four folder paths: work, temporary, target and roaming. Each is
 * a plain string and stays null if the sender leaves it unset.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ErrorReportWorkFolderResponse : IWcfResponse
    {
        [DataMember]
        public string WorkFolder { get; set; }
        [DataMember]
        public string TmpFolder { get; set; }
        [DataMember]
        public string TargetFolder { get; set; }
        [DataMember]
        public string AppRoamingPath { get; set; }
    }
}
