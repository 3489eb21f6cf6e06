/*
 * Data contract that names a project and node and carries a JsonString payload as plain text.
 */
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProjInfo
    {
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public string NodeName { get; set; }
        [DataMember]
        public string JsonString { get; set; }
    }
}
