/*
 * Wraps one COM alarm manager object and gives .NET-typed calls to set event flags, read cached
 * events, add or replace events, acknowledge them, and raise system and function-block conditions.
 * Most reads allocate a CoTaskMem buffer sized from the marshalled struct size, let the server
 * fill it, unmarshal the records into managed objects and free the buffer. The class is also the
 * sink for the archive change callbacks. The first subscription to any of the four record events
 * attaches it to the server's connection point, and later OnRecordsAdd and OnRecordsChange calls
 * are forwarded to the subscribers. Many methods write exceptions to the trace instead of throwing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.RT;
using SelbeLiaLib;
using System.Reflection;
using System.Runtime.InteropServices;
using SelbeLia.Common.Events;
using SelbeLia.Common;
using SelbeLia.Interfaces;
using IAlarmServer = SelbeLia.Interfaces.IAlarmServer;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using _IArchiveChangeEvents = SelbeLia.Interfaces._IArchiveChangeEvents;
using EVENT_INTERNAL = SelbeLia.Interfaces.EVENT_INTERNAL;

namespace SelbeLia.Hlp.Events
{
    public class AlarmManagerHlp : _IArchiveChangeEvents, IDisposable
    {
        /// <summary>
        /// Largest number of event IDs sent to the server in one AckEvents call; longer arrays are
        /// split into portions of this size.
        /// </summary>
        private const int AckPortion = 1000;

        /// <summary>
        /// These three fields all refer to the same object passed to the constructor, each cast to
        /// a different interface.
        /// </summary>
        private readonly IAlarmServer _server;
        private readonly IAlarmReceiver _receiver;
        private readonly IAlarmManager _manager;

        /// <summary>
        /// Handler lists behind the four public events. The Ex variants also receive EventData read
        /// back from the cache, which costs a GetEvents call on each notification that has Ex
        /// subscribers.
        /// </summary>
        private OnRecordsEvent _recordsAddEvent;
        private OnRecordsEventEx _recordsAddEventEx;
        private OnRecordsEvent _recordsChangeEvent;
        private OnRecordsEventEx _recordsChangeEventEx;

        /// <summary>
        /// Holds the connection-point attachment to the server and also serves as the lock object
        /// for ConnectIfNeed and Dispose.
        /// </summary>
        private readonly ConnectionPointCookie _cookie = new ConnectionPointCookie();
        /// <summary>
        /// Set by the first subscription once the cookie is attached; read and written only under
        /// the lock on _cookie.
        /// </summary>
        private bool _connected;

        public IAlarmServer COMServer => _server;
        public IAlarmReceiver COMReceiver => _receiver;

        /// <summary>
        /// A non-null object that lacks any of the three interfaces makes the constructor throw
        /// InvalidCastException.
        /// </summary>
        public AlarmManagerHlp(object manager)
        {
            _server = (IAlarmServer)manager;
            _receiver = (IAlarmReceiver)manager;
            _manager = (IAlarmManager)manager;
        }

        public event OnRecordsEvent OnRecordsAddEvent
        {
            // Adding a handler attaches the connection point on first use; removing handlers never
            // detaches it, so callbacks keep arriving until Dispose.
            add { _recordsAddEvent += value; ConnectIfNeed(); }
            remove { _recordsAddEvent -= value; }
        }

        public event OnRecordsEventEx OnRecordsAddEventEx
        {
            add { _recordsAddEventEx += value; ConnectIfNeed(); }
            remove { _recordsAddEventEx -= value; }
        }

        public event OnRecordsEvent OnRecordsChangeEvent
        {
            add { _recordsChangeEvent += value; ConnectIfNeed(); }
            remove { _recordsChangeEvent -= value; }
        }

        public event OnRecordsEventEx OnRecordsChangeEventEx
        {
            add { _recordsChangeEventEx += value; ConnectIfNeed(); }
            remove { _recordsChangeEventEx -= value; }
        }

        /// <summary>
        /// mask selects which flag bits change and flags gives their new values; the overloads
        /// differ only in casting enum arguments to uint.
        /// </summary>
        public void SetEventFlags(EventID eventID, uint mask, uint flags)
        {
            _server.SetEventFlags(eventID, mask, flags);
        }

        public void SetEventFlags(EventID eventID, uint mask, EventFlags flags)
        {
            _server.SetEventFlags(eventID, mask, (uint)flags);
        }

        public void SetEventFlags(EventID eventID, EventFlags mask, EventFlags flags)
        {
            _server.SetEventFlags(eventID, (uint)mask, (uint)flags);
        }

        /// <summary>
        /// Mask 1 selects the lock flag bit, and flags is 1 when isLock is set and 0 otherwise.
        /// </summary>
        public void ChangeEventLock(EventID eventID, bool isLock)
        {
            _server.SetEventFlags(eventID, 1u, (uint)(isLock ? 1 : 0));
        }

        /// <summary>
        /// The server's numeric result is cast directly to EAddEventsInternalFlags.
        /// </summary>
        public EAddEventsInternalFlags GetEventCacheFlags(EventID eventID, uint flags = 0)
        {
            EAddEventsInternalFlags result;

            result = (EAddEventsInternalFlags)_server.GetEventCacheFlags(eventID, flags);
            return result;
        }

        public EVENT_INTERNAL[] GetEvents(EventID[] peventIDs)
        {
            // Only events that are found in the cache and marked as actual are returned.
            return GetEvents(peventIDs, false);
        }

        /// <summary>
        /// A single buffer of one EVENT_INTERNAL size is reused for every ID, and each record is
        /// unmarshalled before the next server call overwrites it. For example, with IDs A, B and
        /// C, where B is not found and C is not actual, the default returns [A]. With
        /// allowInactualEvents it returns [A, placeholder B, C], so there is one entry per input
        /// ID, in input order.
        /// </summary>
        public EVENT_INTERNAL[] GetEvents(EventID[] peventIDs, bool allowInactualEvents)
        {
            int sizeInternal = EventInternalMarshallSize;
            IntPtr pEvent_INTERNAL = Marshal.AllocCoTaskMem(sizeInternal);
            var result = new List<EVENT_INTERNAL>();

            foreach (var eventID in peventIDs)
                if (_server.GetEventInternal(eventID, pEvent_INTERNAL) == 0)
                {
                    EVENT_INTERNAL ev = EVENT_INTERNAL.Unmarshall(pEvent_INTERNAL, true);
                    if (allowInactualEvents || ev.IsActualEvent)
                        result.Add(ev);
                }
                else if (allowInactualEvents)
                {
                    // Placeholder for an ID the server did not return; it carries only the ID and
                    // the active time taken from that ID.
                    var fakedata = new EVENT_INTERNAL();
                    fakedata.eventID = eventID;
                    fakedata.ftActiveTime = Conversions.DateTimeUtcToFILETIME(eventID.ActiveTime);
                    result.Add(fakedata);
                }

            Marshal.FreeCoTaskMem(pEvent_INTERNAL);
            return result.ToArray();
        }

        public EVENT_INTERNAL GetEventFromCache(EventID eventID)
        {
            // Returns null when the server call returns nonzero; unlike GetEvents, it does not
            // filter on IsActualEvent.
            EVENT_INTERNAL result = null;
            var pEvent_INTERNAL = Marshal.AllocCoTaskMem(EventInternalMarshallSize);

            if (_server.GetEventInternal(eventID, pEvent_INTERNAL) == 0)
            {
                result = EVENT_INTERNAL.Unmarshall(pEvent_INTERNAL, true);
            }
            Marshal.FreeCoTaskMem(pEvent_INTERNAL);
            return result;
        }

        /// <summary>
        /// Packs the events into one contiguous unmanaged block, with element i at offset i times
        /// the struct size, so the server reads them as an array of Count records. FreeArray then
        /// releases the block for the same Count.
        /// </summary>
        public void AddEventsInternal(IList<EVENT_INTERNAL> eventsInternal, EAddEventsInternalFlags flags)
        {
            int sizeInternal = EventInternalMarshallSize;
            IntPtr pEvent_INTERNAL = Marshal.AllocCoTaskMem(sizeInternal * eventsInternal.Count);

            for (int i = 0; i < eventsInternal.Count; i++)
                Marshal.StructureToPtr(eventsInternal[i], new IntPtr(pEvent_INTERNAL.ToInt32() + i * sizeInternal), false);

            _server.AddEventsInternal(eventsInternal.Count, pEvent_INTERNAL, flags);

            EVENT_INTERNAL.FreeArray(pEvent_INTERNAL, eventsInternal.Count);
        }

        /// <summary>
        /// The default flags send the event to channels and fire events, add it to the archive, and
        /// replace the existing record. The data goes through AddEventsInternal as a one-element
        /// array.
        /// </summary>
        public void ReplaceEvent(EventData data, EAddEventsInternalFlags flags = EAddEventsInternalFlags.SendToChannelsAndFireEvents |
                                              EAddEventsInternalFlags.AddToArchive |
                                              EAddEventsInternalFlags.Replace)
        {
            AddEventsInternal(new EVENT_INTERNAL[] { data.ToCom() }, flags);
        }

        public void OnSystemCondition(ESysConditions condition, int elementID, string message, EventStatus eventStatus)
        {
            // Stamps the condition with the current UTC time.
            OnSystemConditionTimed(condition, elementID, message, eventStatus, DateTime.UtcNow);
        }

        /// <summary>
        /// isMain tells which driver of a redundant node reports the condition (null: not redundant).
        /// </summary>
        public virtual void OnSystemConditionTimed(ESysConditions condition, int elementID, string message, EventStatus eventStatus, DateTime time,
            long objectStateId = 0, bool? isMain = null)
        {
            // time is converted as UTC, and objectStateId is narrowed from long to int for the COM
            // call.
            _FILETIME time2 = SelbeLia.Interfaces.SelbeLiaConversions.DateTimeUtcToFILETIME(time);
            _receiver.OnSystemConditionTimed((int)condition, elementID, message, (short)eventStatus, time2, (int)objectStateId);
        }

        public void ShowNotAcked()
        {
            // The work is handed to RTManager's thread holder rather than run on the caller's
            // thread.
            RTManager.Instance.ThreadHolder.InvokeParams(new System.Threading.ThreadStart(ShowNotAckedWorker), new object[0]);
        }

        public void AckEvents(EventID[] events, string comment)
        {
            try
            {
                // Arrays of up to AckPortion IDs go in one call.
                if (events.Length <= AckPortion)
                {
                    IntPtr pEvents = COM.MarshalStructArrayToPtr(events);
                    _server.AckEvents(events.Length, pEvents, comment);
                    Marshal.FreeCoTaskMem(pEvents);
                }
                else
                {
                    var portion = new EventID[AckPortion];
                    // Runs Length / AckPortion + 1 times. For 2500 IDs the starts are 0, 1000 and
                    // 2000 and the counts are 1000, 1000 and 500. The portion buffer is reused,
                    // but only count entries are passed to the server as the length.
                    for (int i = 0; i <= events.Length / AckPortion; i++)
                    {
                        int count = AckPortion;
                        int start = i * AckPortion;
                        if (start + count > events.Length)
                            count = events.Length - start;

                        Array.Copy(events, start, portion, 0, count);
                        IntPtr pEvents = COM.MarshalStructArrayToPtr(portion);
                        _server.AckEvents(count, pEvents, comment);
                        Marshal.FreeCoTaskMem(pEvents);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced, so the caller cannot tell whether the acknowledgement
                // reached the server.
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Sends all IDs in one call whatever their number, with the acknowledgement time converted
        /// as UTC and the given actor ID.
        /// </summary>
        public void AckEventsInternal(EventID[] events, DateTime ackTime, int actorID, string comment)
        {
            try
            {
                IntPtr pEvents = COM.MarshalStructArrayToPtr(events);
                _server.AckEventsInternal(events.Length, pEvents, Conversions.DateTimeUtcToFILETIME(ackTime), actorID, comment);
                Marshal.FreeCoTaskMem(pEvents);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Opens the runtime host's document for that attribute key with CallType set before Open.
        /// Then, through late-bound dispatch on the document's server object, it sets OnlyNotAcked
        /// to 1 and invokes RecreateFilter.
        /// </summary>
        private static void ShowNotAckedWorker()
        {
            IProjectHlp project = SelbeLiaHlp.Instance.RTProject;
            var attribute = project.RTSystemHost.Attributes["#J,1"];
            IMnemoInfo mi = project.GetDocumentInfo(project.RTSystemHost, "#J,1");
            mi.CallType = 64;
            attribute.Open(mi);

            // If Open produced no document, nothing more is done.
            if (attribute.Document != null)
            {
                object ioc = attribute.Document.Server;
                Type t = ioc.GetType();
                t.InvokeMember("OnlyNotAcked", BindingFlags.PutDispProperty | BindingFlags.Public | BindingFlags.Instance, null, ioc, new object[] { 1 });
                t.InvokeMember("RecreateFilter", BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn | BindingFlags.Public | BindingFlags.Instance, null, ioc, new object[] { });
            }
        }

        /// <summary>
        /// Called by the server through the connection point. Ex subscribers get data read with
        /// allowInactualEvents true, so every ID has an entry, with placeholders for IDs no longer
        /// in the cache. Ex handlers run before plain ones, and an exception from the lookup or any
        /// handler is traced and skips the handlers after it.
        /// </summary>
        public void OnRecordsChange(ushort dwCount, EventID[] peventIDs)
        {
            try
            {
                if (_recordsChangeEventEx != null)
                {
                    IProjectHlp proj = SelbeLiaHlp.Instance.CurrentProject;
                    EventData[] alarms = GetEvents(peventIDs, true).Select(x => EventData.From(x, proj)).ToArray();
                    _recordsChangeEventEx(this, peventIDs, alarms);
                }
                if (_recordsChangeEvent != null)
                    _recordsChangeEvent(this, peventIDs);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Same flow as OnRecordsChange, for newly added records.
        /// </summary>
        public void OnRecordsAdd(ushort dwCount, EventID[] peventIDs)
        {
            try
            {
                if (_recordsAddEventEx != null)
                {
                    IProjectHlp proj = SelbeLiaHlp.Instance.CurrentProject;
                    EventData[] alarms = GetEvents(peventIDs, true).Select(x => EventData.From(x, proj)).ToArray();
                    _recordsAddEventEx(this, peventIDs, alarms);
                }

                if (_recordsAddEvent != null)
                    _recordsAddEvent(this, peventIDs);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Asks the server for at most one cached event that matches the two filters below, into a
        /// buffer for one EVENT_REC. Returns true when that call returns 0. A fetched record is
        /// cleared with ClearStruct before the buffer is freed.
        /// </summary>
        public bool ExistsNotAcked
        {
            get
            {
                var e = Marshal.AllocCoTaskMem(EventRecMarshallSize);
                var r = _server.SelectCacheEvents(null, notAckedfilter, notAckedexcludefilter, 0, 1, e, out var celtFetched);
                if (r == 0 && celtFetched == 1)
                    EVENT_REC.ClearStruct(e);
                Marshal.FreeCoTaskMem(e);
                return r == 0;
            }
        }

        /// <summary>
        /// Read only by ExistsNotAcked, together with the exclude filter below; the values are
        /// passed to the server as they stand.
        /// </summary>
        private readonly EVENT_FILTER notAckedfilter = new EVENT_FILTER
        {
            dwFieldMask = 65536u,
            bChildObjects = 1,
            bOnlyNotAcked = 1,
            bOnlyActual = 1
        };

        private readonly EVENT_FILTER notAckedexcludefilter = new EVENT_FILTER
        {
            dwFieldMask = 128u,
        };

        /// <summary>
        /// Byte sizes of the marshalled structs; they size the buffers and set the stride when
        /// stepping through arrays the server returns.
        /// </summary>
        private readonly int EventRecMarshallSize = Marshal.SizeOf(typeof(EVENT_REC));
        private readonly int EventInternalMarshallSize = Marshal.SizeOf(typeof(EVENT_INTERNAL));

        /// <summary>
        /// Both get and set go straight to the COM manager; nothing is cached here.
        /// </summary>
        public UInt32 Flags
        {
            get { return _manager.Flags; }
            set { _manager.Flags = value; }
        }

        public void OnFBEventTimed(uint alarmID, string msg, int eventID, short eventStatus, uint quality, DateTime? time = null, int objectStateId = 0,
            EAlarmReceiverFlags flags = EAlarmReceiverFlags.Undefined)
        {
            // A null time is sent as DateTime.MinValue converted to FILETIME.
            DateTime t = time ?? DateTime.MinValue;
            _FILETIME timeCom = SelbeLia.Interfaces.SelbeLiaConversions.DateTimeUtcToFILETIME(t);
            _receiver.OnFBEventTimed(alarmID, msg, eventID, eventStatus, quality, timeCom, objectStateId, (uint)flags);
        }

        /// <summary>
        /// eventIDs are the IDs from the server callback; eventsData comes from GetEvents(eventIDs,
        /// true) and has one entry per ID.
        /// </summary>
        public delegate void OnRecordsEvent(AlarmManagerHlp manager, EventID[] eventIDs);
        public delegate void OnRecordsEventEx(AlarmManagerHlp manager, EventID[] eventIDs, EventData[] eventsData);

        /// <summary>
        /// A null item passes a null tree item to the server. The using block disposes the COM
        /// filter built from filter after the count is read.
        /// </summary>
        public uint GetEventsCount(ITreeItemHlp item, EventFilterData filter)
        {
            using (EVENT_FILTER computerFilter = filter.ToCom())
            {
                return _server.GetCacheEventsCount(item?.TreeItem, computerFilter);
            }
        }

        public List<EventRec> GetEvents(ITreeItemHlp item, EventFilterData filter, int maxCount)
        {
            using (EVENT_FILTER computerFilter = filter.ToCom())
            {
                // maxCount is cast to uint as the server's record limit; each returned record is
                // converted against the current project.
                var result =  SelectCacheEvents(item, computerFilter, null, false, (uint)maxCount);
                return result.Select(rec => EventRec.New(rec, SelbeLiaHlp.Instance.CurrentProject)).ToList();
            }
        }

        public List<EventData> GetEventsData(ITreeItemHlp item, EventFilterData filter, int maxCount)
        {
            using (EVENT_FILTER computerFilter = filter.ToCom())
            {
                var result =  SelectEventsInternal(item, computerFilter, null, false, (uint)maxCount);
                return result.Select(rec => EventData.From(rec, SelbeLiaHlp.Instance.CurrentProject)).ToList();
            }
        }

        /// <summary>
        /// The server writes the address of an array it allocated into the pointer-sized slot. The
        /// code reads that address, unmarshals length records at a stride of EventRecMarshallSize,
        /// frees the server's array and then the slot. On an exception it traces it and returns the
        /// records collected so far, possibly none.
        /// </summary>
        public List<EVENT_REC> SelectCacheEvents(ITreeItemHlp item, EVENT_FILTER filter, EVENT_FILTER filterExclude, bool inverse, uint celt)
        {
            var eventList = new List<EVENT_REC>();
            int eventLength = EventRecMarshallSize;

            IntPtr eventIdArrayPtr = Marshal.AllocCoTaskMem(IntPtr.Size);

            try
            {
                _server.SelectCacheEventsEx(item?.TreeItem, filter, filterExclude, inverse ? 1 : 0, celt, eventIdArrayPtr, out var length);
                // Marshal returned array to typed array
                IntPtr arrayPtr = Marshal.ReadIntPtr(eventIdArrayPtr);
                try
                {
                    for (int i = 0; i < length; i++)
                    {
                        // Record i lies at the array address plus i times the struct size.
                        IntPtr eventPtr = new IntPtr(arrayPtr.ToInt32() + eventLength * i);
                        EVENT_REC ev = EVENT_REC.Unmarshall(eventPtr, true);
                        eventList.Add(ev);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(arrayPtr);
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
            finally
            {
                Marshal.FreeCoTaskMem(eventIdArrayPtr);
            }

            return eventList;
        }

        /// <summary>
        /// Same protocol as SelectCacheEvents, but it uses the server's SelectEventsInternal and
        /// unmarshals EVENT_INTERNAL records.
        /// </summary>
        public List<EVENT_INTERNAL> SelectEventsInternal(ITreeItemHlp item, EVENT_FILTER filter, EVENT_FILTER filterExclude, bool inverse, uint celt)
        {
            var eventList = new List<EVENT_INTERNAL>();
            int eventLength = EventInternalMarshallSize;

            IntPtr eventIdArrayPtr = Marshal.AllocCoTaskMem(IntPtr.Size);

            try
            {
                _server.SelectEventsInternal(item?.TreeItem, filter, filterExclude, inverse ? 1 : 0, celt, eventIdArrayPtr, out var length);
                // Marshal returned array to typed array
                IntPtr arrayPtr = Marshal.ReadIntPtr(eventIdArrayPtr);
                try
                {
                    for(int i = 0; i < length; i++)
                    {
                        IntPtr eventPtr = new IntPtr(arrayPtr.ToInt32() + eventLength * i);
                        EVENT_INTERNAL ev = Interfaces.EVENT_INTERNAL.Unmarshall(eventPtr, true);
                        eventList.Add(ev);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(arrayPtr);
                }

            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
            finally
            {
                Marshal.FreeCoTaskMem(eventIdArrayPtr);
            }

            return eventList;
        }

        /// <summary>
        /// Borrows the filter's cached COM filter and always hands it back through
        /// DisposeComFilter, with null if GetCachedComFilter threw. On any exception it returns an
        /// empty list.
        /// </summary>
        public List<EVENT_INTERNAL> SelectEventsInternal(ITreeItemHlp item, EventFilterData filter, bool inverse, int celt)
        {
            EVENT_FILTER comFilter = null;
            try
            {
                comFilter = filter.GetCachedComFilter();
                return SelectEventsInternal(item, comFilter, null, inverse, (uint)celt);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
                return new List<EVENT_INTERNAL>();
            }
            finally
            {
                filter.DisposeComFilter(comFilter);
            }
        }

        /// <summary>
        /// Runs one query per filter over a snapshot of the collection and concatenates the results
        /// without removing duplicates. celt limits each query, so the total can reach the filter
        /// count times celt. A failing filter is traced and skipped.
        /// </summary>
        public List<EVENT_INTERNAL> SelectEventsInternal(ITreeItemHlp item, FilterCollection filters, bool inverse, int celt)
        {
            var result = new List<EVENT_INTERNAL>();
            foreach (EventFilterData filter in filters.ToArray())
            {
                EVENT_FILTER comFilter = null;
                try
                {
                    comFilter = filter.GetCachedComFilter();
                    result.AddRange(SelectEventsInternal(item, comFilter, null, inverse, (uint)celt));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }
                finally
                {
                    filter.DisposeComFilter(comFilter);
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the FilterCollection overload, except that each pair supplies its own tree item
        /// for its query.
        /// </summary>
        public List<EVENT_INTERNAL> SelectEventsInternal(RequestPairCollection filters, bool inverse, int celt)
        {
            var result = new List<EVENT_INTERNAL>();
            foreach (RequestPair pair in filters.ToArray())
            {
                EventFilterData filter = pair.Filter;
                EVENT_FILTER comFilter = null;
                try
                {
                    comFilter = filter.GetCachedComFilter();
                    result.AddRange(SelectEventsInternal(pair.Item, comFilter, null, inverse, (uint)celt));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }
                finally
                {
                    filter.DisposeComFilter(comFilter);
                }
            }
            return result;
        }

        public void RegisterPout(RTPinHlp rtPinHlp, ITreePinHlp pin)
        {
            _manager.RegisterPout(rtPinHlp.Pin, pin.TreePin);
        }

        /// <summary>
        /// The result has one slot per cache index, in input order, and the server's array is
        /// assumed to hold that many records. If an exception occurs, slots not yet filled stay
        /// null.
        /// </summary>
        public EVENT_INTERNAL[] GetEventsByCacheIndex(int[] cacheIndexes)
        {
            EVENT_INTERNAL[] result = new EVENT_INTERNAL[cacheIndexes.Length];
            var eventLength = EventInternalMarshallSize;

            var eventIdArrayPtr = Marshal.AllocCoTaskMem(IntPtr.Size);
            try
            {
                _server.GetEventsByCacheIndex
                (
                    (uint)cacheIndexes.Length,
                    cacheIndexes,
                    eventIdArrayPtr
                );

                IntPtr arrayPtr = Marshal.ReadIntPtr(eventIdArrayPtr);
                try
                {
                    for (int i = 0; i < cacheIndexes.Length; i++)
                    {
                        IntPtr eventPtr = new IntPtr(arrayPtr.ToInt32() + eventLength * i);
                        EVENT_INTERNAL ev = EVENT_INTERNAL.Unmarshall(eventPtr, true);
                        result[i] = ev;
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(arrayPtr);
                }
            }

            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
            finally
            {
                Marshal.FreeCoTaskMem(eventIdArrayPtr);
            }

            return result;
        }

        /// <summary>
        /// The lock keeps concurrent first subscriptions from attaching twice; Attach registers
        /// this object as the _IArchiveChangeEvents sink on _server.
        /// </summary>
        private void ConnectIfNeed()
        {
            lock (_cookie)
            {
                if (!_connected)
                {
                    _cookie.Attach(_server, this, typeof(_IArchiveChangeEvents));
                    _connected = true;
                }
            }
        }

        /// <summary>
        /// Disconnects the cookie only if a subscription attached it; registered handlers are left
        /// in place.
        /// </summary>
        public void Dispose()
        {
            lock (_cookie)
            {
                if (_connected)
                {
                    _cookie.Disconnect();
                }
            }
        }
    }
}
