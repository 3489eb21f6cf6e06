using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProjectExportFolderResponse : IWcfResponse
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string WorkFolder { get; set; }
        [DataMember]
        public ProjectFolderExportRule[] ExportRules { get; set; }
    }
}
