using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    /// <summary>
    /// Carries a bearer token and the instance number of the process whose project folder is asked
    /// for.
    /// </summary>
    [DataContract]
    public class ProjectDeleteFolderRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public int InstanceNumber { get; set; }
    }
}
