using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    /// <summary>
    /// Empties Destination (and its subfolders when withSubFolders is set).
    /// </summary>
    [DataContract]
    public class ProjectFolderDeleteRule
    {
        [DataMember]
        public string Destination { get; set; }
        [DataMember]
        public bool withSubFolders { get; set; }
    }

    /// <summary>
    /// Copies the archive subfolder Name into Destination.
    /// </summary>
    [DataContract]
    public class ProjectFolderCopyRule
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Destination { get; set; }
    }

    /// <summary>
    /// Copies Source into the archive subfolder Name.
    /// </summary>
    [DataContract]
    public class ProjectFolderExportRule
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Source { get; set; }
        [DataMember]
        public bool withSubFolders { get; set; }
    }
}
