/*
 * Carries one command for a target pin with its value, receive flags and state ID; Serializable so
 * it can be copied between processes.
 */
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using System;

namespace SelbeLia
{
    [Serializable]
    public class RemoteItemCommandDef
    {
        public RemoteItemCommand Command;
        public PinIDInItem TargetID;
        public PinValue InValue;
        public ReceiveValueFlags ReceiveValueFlags;
        public long StateID;
    }
}
