/*
 * Request type with a token and the InstanceNumber it refers to.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    public class ProjectImportFolderRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public int InstanceNumber { get; set; }
    }
}
