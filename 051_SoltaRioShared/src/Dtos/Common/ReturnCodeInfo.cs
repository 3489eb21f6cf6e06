/*
 * Notification data contract reporting a process instance's return code. It identifies the
 * instance by suffix, process name, instance number and process id, and adds start and stop times,
 * a TimeToStop duration and a text description.
 */
using SoltaRio.Shared.Interfaces;
using System;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Common
{
    [DataContract]
    public class ReturnCodeInfo : INotification
    {
        [DataMember]
        public string Suffix { get; set; }
        [DataMember]
        public string ProcName { get; set; }
        [DataMember]
        public int InstanceNumber { get; set; }

        [DataMember]
        public int ProcId { get; set; }
        [DataMember]
        public int ReturnCode { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }
        [DataMember]
        public TimeSpan TimeToStop { get; set; }
        [DataMember]
        public DateTime StopTime { get; set; }
        [DataMember]
        public string ReturnCodeDescription { get; set; }
    }
}
