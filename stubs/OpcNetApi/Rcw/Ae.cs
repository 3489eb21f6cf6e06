// Stands in for the OPC Alarms and Events interop assembly (OpcRcw.Ae), shipped with the OPC .NET API:
// the event sink an AE server calls back and the event structure it hands over.
using System;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace OpcRcw.Ae
{
    /// <summary>One event notification as an AE server sends it.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public struct ONEVENTSTRUCT
    {
        public short wChangeMask;
        public short wNewState;
        [MarshalAs(UnmanagedType.LPWStr)] public string szSource;
        public FILETIME ftTime;
        [MarshalAs(UnmanagedType.LPWStr)] public string szMessage;
        public int dwEventType;
        public int dwEventCategory;
        public int dwSeverity;
        [MarshalAs(UnmanagedType.LPWStr)] public string szConditionName;
        [MarshalAs(UnmanagedType.LPWStr)] public string szSubconditionName;
        public short wQuality;
        public short wReserved;
        public int bAckRequired;
        public FILETIME ftActiveTime;
        public int dwCookie;
        public int dwNumEventAttrs;
        public IntPtr pEventAttributes;
        [MarshalAs(UnmanagedType.LPWStr)] public string szActorID;
    }

    /// <summary>The client's callback for event notifications.</summary>
    [ComImport]
    [Guid("6516885F-5783-11D1-84A0-00608CB8A7E9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOPCEventSink
    {
        void OnEvent(int hClientSubscription, int bRefresh, int bLastRefresh, int dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] ONEVENTSTRUCT[] pEvents);
    }
}
