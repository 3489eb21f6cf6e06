// Stand-in for the native runtime's alarm manager (IAlarmManager, IAlarmServer, IAlarmReceiver), which
// the runtime support layer wraps in AlarmManagerHlp for each runtime session. It records the pouts
// registered with it, the system conditions raised through it and the events put into its cache; reading
// the cache back and the alarm callbacks of the native server are not on the host's paths.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public class HostAlarmManager : IAlarmManager, IAlarmServer, IAlarmReceiver
    {
        public uint Flags { get; set; }
        public List<ITreePin> RegisteredPouts { get; } = new List<ITreePin>();

        uint IAlarmManager.Flags { get => Flags; set => Flags = value; }
        void IAlarmManager.RegisterPout(object pPout, ITreePin pTreePin) => RegisteredPouts.Add(pTreePin);

        /// <summary>The system conditions raised and cleared (a connector lost and found), oldest first.</summary>
        public List<(int Condition, int ElementID, string Message, short Status)> SystemConditions { get; } = new List<(int, int, string, short)>();

        void IAlarmReceiver.OnSystemConditionTimed(int nCondition, int nElementID, string wszMsg, short nEventStatus, _FILETIME ftTime, int nObjectStateId)
        {
            lock (SystemConditions) SystemConditions.Add((nCondition, nElementID, wszMsg, nEventStatus));
        }

        /// <summary>The events put into the alarm cache (the archive's start-up load and tracking), oldest first.</summary>
        public List<EVENT_INTERNAL> CachedEvents { get; } = new List<EVENT_INTERNAL>();

        // count EVENT_INTERNAL structures back to back; the caller frees them.
        void IAlarmServer.AddEventsInternal(int count, IntPtr eventsInternal, EAddEventsInternalFlags flags)
        {
            int size = Marshal.SizeOf(typeof(EVENT_INTERNAL));
            lock (CachedEvents)
                for (int i = 0; i < count; i++)
                    CachedEvents.Add(EVENT_INTERNAL.Unmarshall(IntPtr.Add(eventsInternal, i * size), false));
        }

        #region Not called on the host's paths
        int IAlarmServer.SelectCacheEvents(object piObjectItem, EVENT_FILTER pFilter, EVENT_FILTER pExcludeFilter, int bInverse, uint celt, IntPtr pEvents, out uint pCeltFetched) => throw StandIn.NotCalled();
        void IAlarmServer.AckEvents(int dwCount, IntPtr peventID, string szComment) => throw StandIn.NotCalled();
        int IAlarmServer.SelectCacheEventsEx(object piObjectItem, EVENT_FILTER pFilter, EVENT_FILTER pExcludeFilter, int bInverse, uint celt, IntPtr ppEvents, out uint pCeltFetched) => throw StandIn.NotCalled();
        int IAlarmServer.GetEventInternal(EventID eventID, IntPtr eventInternal) => throw StandIn.NotCalled();
        int IAlarmServer.SelectEventsInternal(object piObjectItem, EVENT_FILTER pFilter, EVENT_FILTER pExcludeFilter, int bInverse, uint celt, IntPtr ppEvents, out uint pCeltFetched) => throw StandIn.NotCalled();
        void IAlarmServer.AckEventsInternal(int dwCount, IntPtr peventID, global::AlvaVio.Library.Interop.WinAPI.FILETIME ftAckTime, int nActorID, string szComment) => throw StandIn.NotCalled();
        int IAlarmServer.GetCacheIndex(EventUniqueId eventUniqueId, int nSourceIndex, bool bCreate) => throw StandIn.NotCalled();
        void IAlarmServer.GetEventsByCacheIndex(uint dwCount, int[] pcacheIndexes, IntPtr pEvents) => throw StandIn.NotCalled();
        void IAlarmServer.AckEventsInternalEx(int dwCount, IntPtr peventID, global::AlvaVio.Library.Interop.WinAPI.FILETIME ftAckTime, int nActorID, int nActorCompID, string szComment, uint dwFlags) => throw StandIn.NotCalled();
        void IAlarmServer.SetEventFlags(EventID eventID, uint mask, uint flags) => throw StandIn.NotCalled();
        uint IAlarmServer.GetCacheEventsCount(object piObjectItem, EVENT_FILTER pFilter) => throw StandIn.NotCalled();
        uint IAlarmServer.GetEventCacheFlags(EventID eventID, uint flags) => throw StandIn.NotCalled();
        void IAlarmReceiver.OnFBEvent(uint dwAlarmID, string wszMsg, int nEvent, short nEventStatus, uint dwValidity) => throw StandIn.NotCalled();
        void IAlarmReceiver.OnFBEventTimed(uint dwAlarmID, string wszMsg, int nEvent, short nEventStatus, uint dwValidity, _FILETIME ftTime, int nObjectStateId, uint dwFlags) => throw StandIn.NotCalled();
        void IAlarmReceiver.OnPoutEventTimed(uint dwAlarmID, uint dwValidity, _FILETIME ftTime, uint dwFlags, int nObjectStateId) => throw StandIn.NotCalled();
        #endregion
    }
}
