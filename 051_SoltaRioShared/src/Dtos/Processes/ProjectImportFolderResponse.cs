/*
 * Response data contract with a token, a work folder path, and arrays of ProjectFolderDeleteRule
 * and ProjectFolderCopyRule items. Either array stays null when not sent.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProjectImportFolderResponse : IWcfResponse
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string WorkFolder { get; set; }

        [DataMember]
        public ProjectFolderDeleteRule[] DeleteRules { get; set; }
        [DataMember]
        public ProjectFolderCopyRule[] CopyRules { get; set; }
    }
}
