/*
 * Exception raised for a managed process; it carries the process name and instance number
 * alongside the message and an optional inner exception.
 */
using SoltaRio.Wcf;
using System;

namespace SoltaRio.Managers.Processes
{
    public class ProcException : TransferableException
    {
        public string ProcName { get; private set; }

        public int InstanceNumber { get; private set; }

        /// <summary>
        /// isMessageFriendly sets the inherited IsUserFriendly flag and defaults to false in both
        /// constructors.
        /// </summary>
        public ProcException(string procName, int instanceNumber, string message, Exception innerException, bool isMessageFriendly = false)
            : base(message, innerException)
        {
            ProcName = procName;
            InstanceNumber = instanceNumber;
            IsUserFriendly = isMessageFriendly;
        }

        public ProcException(string procName, int instanceNumber, string message, bool isMessageFriendly = false)
            : base(message)
        {
            ProcName = procName;
            InstanceNumber = instanceNumber;
            IsUserFriendly = isMessageFriendly;
        }
    }
}
