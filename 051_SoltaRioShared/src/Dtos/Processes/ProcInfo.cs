/*
 * Data contract describing one process instance: its identity, running state, start time, port,
 * project details, memory and thread counts, and an optional error.
 */
using SoltaRio.Shared.Dtos.Common;
using System;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    [DataContract]
    public class ProcInfo
    {
        [DataMember]
        public int ProcId { get; set; }
        [DataMember]
        public string ProcName { get; set; }
        /// <summary>
        /// IsRunning, StartTime and PortNumber are nullable, so each can be sent with no value, as
        /// distinct from false, a date or a port.
        /// </summary>
        [DataMember]
        public bool? IsRunning { get; set; }
        [DataMember]
        public bool ShouldBeRunning { get; set; }
        [DataMember]
        public int InstanceNumber { get; set; }
        [DataMember]
        public DateTime? StartTime { get; set; }
        [DataMember]
        public int? PortNumber { get; set; }
        [DataMember]
        public ProjInfo ProjInfo { get; set; }

        [DataMember]
        public long VirtualMemory { get; set; }
        [DataMember]
        public int NumThreads { get; set; }

        [DataMember]
        public bool HasError { get; set; }
        [DataMember]
        public ErrorInfo ErrorInfo { get; set; }
    }
}
