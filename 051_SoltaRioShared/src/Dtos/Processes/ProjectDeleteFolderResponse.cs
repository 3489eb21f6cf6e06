using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProjectDeleteFolderResponse : IWcfResponse
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public ProjectFolderDeleteRule[] DeleteRules { get; set; }
    }
}
