/*
 * Request data contract with a token, the AppDataFoldersOnlyToCopy list of folder names, an
 * IsIncludeDump flag, and temporary and roaming folder paths.
 */
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ErrorReportWorkFolderRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string[] AppDataFoldersOnlyToCopy { get; set; }

        [DataMember]
        public bool IsIncludeDump { get; set; }
        [DataMember]
        public string TmpFolderPath { get; set; }
        [DataMember]
        public string AppRoamingPath { get; set; }
    }
}
