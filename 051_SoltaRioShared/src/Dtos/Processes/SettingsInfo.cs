/*
 * Data contract of process settings: an autostart flag, an instance count, a work folder path and
 * an MplcArgs string.
 */
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class SettingsInfo
    {
        [DataMember]
        public bool Autostart { get; set; }

        [DataMember]
        public int InstanceCount { get; set; }

        [DataMember]
        public string WorkFolder { get; set; }
        [DataMember]
        public string MplcArgs { get; set; }
    }
}
