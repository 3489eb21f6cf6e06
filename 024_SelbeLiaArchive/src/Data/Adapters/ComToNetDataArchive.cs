/*
 * Exposes the archive to COM and OPC HDA clients through one object. IDataArchive calls take
 * project item IDs and go straight to the DataServer. OPC HDA calls take server handles, which are
 * indexes into the _handles list. GetItemHandles fills that list, ReadRaw, ReadProcessed and
 * Insert resolve handles through GetItemHandle, and ReleaseItemHandles frees slots for reuse. The
 * ObjectItem setter fixes the tree item whose project supplies the DataServer, whose children the
 * name lookups search, and whose provider ID selects the DataProviderBase. Results go back as
 * CoTaskMem blocks that the COM caller frees. OPC HDA methods that are not supported throw
 * E_NOTIMPL.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Types;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Archive.Aggregates;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Filters;
using SelbeLia.Archive.Data.Providers;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using OpcRcw.Hda;
using FILETIME = AlvaVio.Library.Interop.WinAPI.FILETIME;
// ReSharper disable RedundantCast

namespace SelbeLia.Archive.Data.Adapters
{
    [Guid("B666AFF3-A915-498A-BF4D-AF5CC681DBCC")]
    [ComVisible(true)]
    public partial class ComToNetDataArchive :
        IDataArchive,
        IArchiveCommon,
        IOPCHDA_Server,
        IOPCHDA_SyncRead,
        IOPCHDA_SyncUpdate
    {
        #region IDataArchive

        /// <summary>
        /// Maps the project item ID to its archive handle and asks the DataServer for the time of
        /// the item's first stored value.
        /// </summary>
        DateTime IDataArchive.get_FirstItemTime(int lItemID)
        {
            return Server.GetFirstItemTime(Server.GetItemHandle(lItemID));
        }

        /// <summary>
        /// Unlike the other IDataArchive members, phHandle is read as an OPC HDA server handle from
        /// GetItemHandles, not as a project ID, so an unknown or released handle throws
        /// ArgumentOutOfRangeException. The value found for htTime under the given search type is
        /// marshalled into a single OPC HDA item block in CoTaskMem, and the pointer is handed to
        /// the caller to free.
        /// </summary>
        IntPtr IDataArchive.get_MomentValue(tagOPCHDA_TIME htTime, ref uint phHandle, short shTypeSearch)
        {
            IArchiveItemHandle item = GetItemHandle((int)phHandle);

            PinValue value = Server.GetMomentValue(item, HDAInterop.From_tagOPCHDA_TIME(htTime), (ArchiveSearchType)shTypeSearch);
            // A missing value is sent as PinValue.UndefinedValue, so the caller always receives
            // one entry.
            if (value == null) value = PinValue.UndefinedValue;

            IntPtr valuePointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(OPCHDA_ITEM)));
            ItemResult res = new ItemResult(item);
            res.Values = new PinValue[] { value };
            Marshal.StructureToPtr(HDAInterop.MarshalItemResult(res, 0), valuePointer, false);
            return valuePointer;
        }

        _FILETIME IDataArchive.get_LastItemTime(int lItemID)
        {
            // Same lookup as get_FirstItemTime, but the UTC DateTime is returned as a COM
            // FILETIME.
            return SelbeLiaConversions.DateTimeUtcToFILETIME(Server.GetLastItemTime(Server.GetItemHandle(lItemID)));
        }

        private PinCache GetPinCache(int itemID)
        {
            // Finds the item's in-memory cache through its archive handle; both the write-mode
            // setter and the period setter use it.
            return Server.MemoryCache[Server.GetItemHandle(itemID)];
        }

        void IDataArchive.SetItemChangesPeriod(int lItemID, int nPeriod)
        {
            // The real-time layer must still hold an InputLayerFilter; once SetItemWriteMode has
            // installed a DirectLayerFilter, this cast throws. nPeriod is in milliseconds, so 500
            // gives half a second.
            InputLayerFilter filter = (InputLayerFilter)GetPinCache(lItemID).RTLayer.Filter;
            filter.ChangesPeriod = TimeSpan.FromMilliseconds(nPeriod);
        }

        /// <summary>
        /// Временное смещение
        /// </summary>
        long IDataArchive.get_ItemDiffCurTime(int lItemID)
        {
            IArchiveItemHandle item = Server.GetItemHandle(lItemID);
            // Items whose parent is not on the current computer return 0 before the cache lookup;
            // all other items return 0 after it.
            if (item is ITreePinHlp && !(((ITreePinHlp)item).Parent.InCurrentComputer))
                return 0;
            GetPinCache(lItemID);
            return 0;
        }

        void IDataArchive.SetItemWriteMode(int lItemID, EDataArchiveWriteMode Mode, double dblDeadband, double dblParam,
            uint dwFlags)
        {
            PinCache cache = GetPinCache(lItemID);
            // Only the by-time mode is handled. It swaps in a DirectLayerFilter and switches the
            // archive parameters from write-on-change to write-by-time, with no forced write
            // period. Any other mode leaves the cache as it was.
            if (Mode == EDataArchiveWriteMode.dawmByTime)
            {
                cache.RTLayer.Filter = new DirectLayerFilter();
                cache.ArchiveParamType.WriteByTime = true;
                cache.ArchiveParamType.PeriodForceWrite = TimeSpan.Zero;
                cache.ArchiveParamType.WriteByChange = false;
            }
        }

        void IDataArchive.WriteValue(int lItemID, _FILETIME ftTimeStamp, ref object pvarValue, uint dwQuality,
            uint dwFlags)
        {
            IArchiveItemHandle item = Server.GetItemHandle(lItemID);
            // The COM FILETIME is read as UTC and passed to the shared Write helper.
            Write(pvarValue, dwQuality, SelbeLiaConversions.FILETIMEToDateTimeUtc(ftTimeStamp), item);
        }

        /// <summary>
        /// Передача запроса на очистку архива
        /// </summary>
        /// <param name="lItemID">ID объекта в проекте</param>
        /// <param name="dwFlags">Не используется</param>
        public void ClearArchiveContentForItem(int lItemID, uint dwFlags)
        {
            // An ID that matches no project object is ignored without error.
            ITreeObjectHlp itreeObject = Server.Project.ItemByID(lItemID);
            if(itreeObject != null)
                Server.ClearArchiveContent(itreeObject, false);
        }

        // private
        private void Write(object pvarValue, uint dwQuality, DateTime time, IArchiveItemHandle archiveItem)
        {
            object value = pvarValue;
            // DateTime values are stored as OLE Automation dates, a double counting days, so noon
            // of a day becomes that day's whole count plus 0.5.
            if (value is DateTime)
                value = ((DateTime)value).ToOADate();

            // dwQuality is passed unchanged as the value's quality code.
            PinValue pv = new PinValue(value, dwQuality, time);
            Server.Write(archiveItem, pv);
        }

        _FILETIME IDataArchive.CurrentTime
        {
            // Reports the current UTC time as a FILETIME, not a time read from the archive.
            get { return SelbeLiaConversions.DateTimeUtcToFILETIME(DateTime.UtcNow); }
        }

        #endregion

        #region IArchiveCommon

        /// <summary>
        /// Сброс кэша
        /// </summary>
        /// <param name="lItemID">0 (пустой архив) - Сброс всего архива по архиву.
        /// Другое значение - сброс по объекту</param>
        void IArchiveCommon.FlushArchive(int lItemID)
        {
            // Flushing is passed on to the object item's own DataArchive only when the provider ID
            // obtained in the ObjectItem setter is -1; for any other ID the call does nothing.
            if (_providerId == -1)
                ((IArchiveCommon)_objectItem.DataArchive).FlushArchive(lItemID);
        }

        void IArchiveCommon.ClearArchiveContent(uint dwFlags)
        {
            // The provider selected by _providerId clears the content for the current object item;
            // dwFlags is forwarded to it.
            Provider.ClearArchiveContentForObject(_objectItem, dwFlags);
        }

        object IArchiveCommon.ObjectItem
        {
            get { return _objectItem.TreeItem; }
            set
            {
                // Each set looks up the provider ID again. When the wrapped item is null,
                // _providerId keeps its previous value and Server falls back to the current
                // project.
                _objectItem = ITreeItemHlp.CreateTreeItemHlp((ITreeItem)value);
                if (_objectItem != null)
                    _providerId = Server.GetObjectProviderID(_objectItem);
            }
        }

        double IArchiveCommon.MaxSize
        {
            // MaxSize and MaxTime are only stored here, while RealSize and RealTime are asked of
            // the provider on each read.
            get { return _maxSize; }
            set { _maxSize = value; }
        }

        double IArchiveCommon.MaxTime
        {
            get { return _maxTime; }
            set { _maxTime = value; }
        }

        double IArchiveCommon.RealSize
        {
            get { return Provider.GetRealSize(_objectItem); }
        }

        int IArchiveCommon.RealTime
        {
            get { return Provider.GetRealTime(_objectItem); }
        }

        int IArchiveCommon.RuntimeMode
        {
            set { _runtimeMode = value; }
        }


        #endregion

        #region IOPCHDA_Server

        void IOPCHDA_Server.GetItemAttributes(out int pdwCount, out IntPtr ppdwAttrID, out IntPtr ppszAttrName,
            out IntPtr ppszAttrDesc, out IntPtr ppvtAttrDataType)
        {
            // Throws a COMException carrying E_NOTIMPL, which COM callers receive as the failing
            // HRESULT; the other unsupported members below do the same.
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_Server.GetAggregates(out int pdwCount, out IntPtr ppdwAggrID, out IntPtr ppszAggrName,
            out IntPtr ppszAggrDesc)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_Server.GetHistorianStatus(out OPCHDA_SERVERSTATUS pwStatus, out IntPtr pftCurrentTime,
            out IntPtr pftStartTime,
            out short pwMajorVersion, out short pwMinorVersion, out short pwBuildNumber, out int pdwMaxReturnValues,
            out string ppszStatusString, out string ppszVendorInfo)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_Server.GetItemHandles(int dwCount, string[] pszItemID, int[] phClient, out IntPtr pphServer,
            out IntPtr ppErrors)
        {
            // Each array must hold at least dwCount entries. A negative count or a short array
            // fails with E_INVALIDARG before any memory is allocated.
            CheckCount(dwCount, pszItemID, phClient);
            // Allocates two blocks of 32-bit ints with one slot per requested item: one for the
            // server handles and one for the per-item HRESULTs. The caller frees both.
            pphServer = Marshal.AllocCoTaskMem(dwCount * 4);
            ppErrors = Marshal.AllocCoTaskMem(dwCount * 4);
            for (int i = 0; i < dwCount; i++)
            {
                ClientHandle newClient = new ClientHandle();
                newClient.Client = phClient[i];
                // An ID of the form '#' followed by digits is parsed as a project item ID, so
                // "#42" maps straight to item 42, and a non-numeric tail makes int.Parse throw.
                // Any other string, including an empty one, is looked up as a child name of the
                // object item, so ObjectItem must be set first.
                if (pszItemID[i].Length > 0 && pszItemID[i][0] == '#')
                {
                    newClient.SourceID = Server.GetItemHandle(int.Parse(pszItemID[i].Substring(1)));
                }
                else
                {
                    ITreeObjectHlp tag = _objectItem.GetChild(pszItemID[i]);
                    newClient.SourceID = Server.GetItemHandle(tag.ID);
                }
                // The new handle is the index of the first null slot, so released handles are
                // reused. With slots [reserved, A, null, B] the next client gets 2; with no free
                // slot the entry is appended at index Count. The constructor fills slot 0, so on a
                // fresh object the first handle is 1.
                lock (_handles)
                {
                    int j = 0;
                    for (; j < _handles.Count; j++)
                    {
                        if (_handles[j] == null)
                            break;
                    }
                    if (j == _handles.Count)
                        _handles.Add(newClient);
                    else
                        _handles[j] = newClient;
                    Marshal.WriteInt32(pphServer, i * 4, j);
                    // Each item that reaches this point reports 0 (S_OK).
                    Marshal.WriteInt32(ppErrors, i * 4, 0);
                }
            }
        }

        void IOPCHDA_Server.ReleaseItemHandles(int dwCount, int[] phServer, out IntPtr ppErrors)
        {
            CheckCount(dwCount, phServer);
            ppErrors = Marshal.AllocCoTaskMem(dwCount * 4);
            // Holding the lock for the whole batch keeps GetItemHandles from reusing a slot in the
            // middle of the release loop.
            lock (_handles)
            {
                for (int i = 0; i < dwCount; i++)
                {
                    // Out-of-range handles and slots that are already released report E_INVALIDARG
                    // for that item without stopping the loop. A valid handle is set to null so
                    // GetItemHandles can reuse it.
                    if (phServer[i] < 0 || phServer[i] >= _handles.Count)
                    {
                        Marshal.WriteInt32(ppErrors, i * 4, E_INVALIDARG);
                    }
                    else
                    {
                        if (_handles[phServer[i]] != null)
                        {
                            _handles[phServer[i]] = null;
                            Marshal.WriteInt32(ppErrors, i * 4, 0);
                        }
                        else
                        {
                            Marshal.WriteInt32(ppErrors, i * 4, E_INVALIDARG);
                        }
                    }
                }
            }
        }

        void IOPCHDA_Server.ValidateItemIDs(int dwCount, string[] pszItemID, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_Server.CreateBrowse(int dwCount, int[] pdwAttrID, OPCHDA_OPERATORCODES[] pOperator,
            object[] vFilter, out IOPCHDA_Browser pphBrowser, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        #endregion

        #region IOPCHDA_SyncRead

        void IOPCHDA_SyncRead.ReadRaw(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumValues,
            int bBounds, int dwNumItems,
            int[] phServer, out IntPtr ppItemValues, out IntPtr ppErrors)
        {
            // All server handles are resolved before the request is built, so one bad handle
            // throws ArgumentOutOfRangeException for the whole call.
            CheckCount(dwNumItems, phServer);
            var items = new IArchiveItemHandle[dwNumItems];
            for (var i = 0; i < dwNumItems; i++)
                items[i] = GetItemHandle(phServer[i]);

            // bBounds follows the COM BOOL convention, where any nonzero value means true.
            // dwNumValues becomes the request's MaxValues.
            var request = new DataRequest(
                new Interval(HDAInterop.FromOPCHDA_TIME(htStartTime), HDAInterop.FromOPCHDA_TIME(htEndTime)), bBounds != 0,
                items)
            {
                MaxValues = dwNumValues
            };

            // Each request gets a fresh GUID key. When AddRequest returns false, the thread waits
            // in WaitCompleted for up to Server.ArchiveTimeout; the result is then read from the
            // cache.
            string key = Guid.NewGuid().ToString();
            if (!Server.AddRequest(key, request))
                request.WaitCompleted(Server.ArchiveTimeout);

            HDAInterop.MarshalItemResults(Server.ReadFromCache(request), out ppItemValues, out ppErrors);
        }

        void IOPCHDA_SyncRead.ReadProcessed(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime,
            OPCHDA_FILETIME ftResampleInterval,
            int dwNumItems, int[] phServer, int[] haAggregate, out IntPtr ppItemValues, out IntPtr ppErrors)
        {
            CheckCount(dwNumItems, phServer, haAggregate);
            var items = new IArchiveItemHandle[dwNumItems];
            for (var i = 0; i < dwNumItems; i++)
                items[i] = GetItemHandle(phServer[i]);

            // The OPC HDA FILETIME interval is taken as a count of 100-nanosecond ticks, which
            // matches the unit of TimeSpan ticks.
            var resampling =
                new TimeSpan(HDAInterop.FromOPCHDA_FILETIME(ftResampleInterval).ToInt64());

            // A zero resample interval means one interval across the whole range: a start of 10:00
            // and an end of 11:00 give a resampling of one hour.
            if (resampling == TimeSpan.Zero)
                resampling = HDAInterop.FromOPCHDA_TIME(htEndTime) - HDAInterop.FromOPCHDA_TIME(htStartTime);

            // Each OPC HDA aggregate ID is mapped to this archive's own aggregate type.
            // haAggregate was checked above to hold at least dwNumItems entries, and every entry
            // is converted.
            var aggregates =
                Array.ConvertAll(haAggregate,
                    inp => AggregatesRequest.GetWorkUpTypeByOPCHDA_AGGREGATE((AlvaVio.Library.Interop.OPCHDA.OPCHDA_AGGREGATE)inp));

            var request = new AggregatesRequest(
                new Interval(HDAInterop.FromOPCHDA_TIME(htStartTime), HDAInterop.FromOPCHDA_TIME(htEndTime)),
                items, aggregates,
                resampling);

            string key = Guid.NewGuid().ToString();
            if (!Server.AddRequest(key, request))
                request.WaitCompleted(Server.ArchiveTimeout);

            ItemResult[] results = Server.ReadFromCache(request);

            // Lays out one OPC HDA item struct and one HRESULT per result, back to back in
            // CoTaskMem, for the caller to free.
            ppItemValues = Marshal.AllocCoTaskMem(results.Length * HDAInterop.SizeOPCHDA_ITEM);
            ppErrors = Marshal.AllocCoTaskMem(results.Length * 4);

            for (int i = 0; i < results.Length; ++i)
            {
                // Results of an AggregatesRequest are cast to AggregateItemResult, and only the
                // first value and the first interval are sent back.
                AggregateItemResult res = (AggregateItemResult)results[i];
                OPCHDA_ITEM item = new OPCHDA_ITEM();

                // dwCount is 1 only when a first value exists and is not null; an empty result or
                // a null first value gives 0.
                item.dwCount = res.Values.Length == 0 || res.Values[0].Value == null ? 0 : 1;
                // The aggregate field and the client handle field are left at 0 for every item.
                item.haAggregate = 0;
                item.hClient = 0;
                // A returned value carries two timestamps, the start and end of its interval. The
                // timestamp block therefore holds two FILETIMEs, while the value and quality
                // blocks hold one entry each. When dwCount is 0, all three blocks are allocated
                // with size 0.
                var intervalsLength = item.dwCount == 0 ? 0 : 2;
                item.pvDataValues = Marshal.AllocCoTaskMem(VARIANT.StructSize * item.dwCount);
                item.pftTimeStamps = Marshal.AllocCoTaskMem(FILETIME.StructSize * intervalsLength);
                item.pdwQualities = Marshal.AllocCoTaskMem(4 * item.dwCount);
                if (item.dwCount > 0)
                {
                    Marshal.StructureToPtr(VARIANT.FromObject(res.Values[0].Value), item.pvDataValues, false);
                    Marshal.StructureToPtr(res.Intervals[0].Start.DateTimeUtcToFILETIME(), item.pftTimeStamps, false);
                    IntPtr p = item.pftTimeStamps + FILETIME.StructSize;
                    Marshal.StructureToPtr(res.Intervals[0].End.DateTimeUtcToFILETIME(), p, false);
                    Marshal.WriteInt32(item.pdwQualities, 0, (int)res.Values[0].Quality.Code);
                }

                // Copies the item struct into slot i, at offset i times SizeOPCHDA_ITEM; ppErrors
                // reports 0 for every item.
                IntPtr pp = ppItemValues + HDAInterop.SizeOPCHDA_ITEM * i;
                Marshal.StructureToPtr(item, pp, false);
                Marshal.WriteInt32(ppErrors, 4 * i, 0);
            }
        }

        void IOPCHDA_SyncRead.ReadAtTime(int dwNumTimeStamps, OPCHDA_FILETIME[] ftTimeStamps, int dwNumItems,
            int[] phServer,
            out IntPtr ppItemValues, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncRead.ReadModified(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumValues,
            int dwNumItems,
            int[] phServer,
            out IntPtr ppItemValues, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncRead.ReadAttribute(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int hServer,
            int dwNumAttributes,
            int[] pdwAttributeIDs, out IntPtr ppAttributeValues, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        #endregion

        #region IOPCHDA_SyncUpdate
        void IOPCHDA_SyncUpdate.QueryCapabilities(out OPCHDA_UPDATECAPABILITIES pCapabilities)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncUpdate.Insert(int dwNumItems, int[] phServer, OPCHDA_FILETIME[] ftTimeStamps,
            object[] vDataValues,
            int[] pdwQualities, out IntPtr ppErrors)
        {
            // All five arrays must hold dwNumItems entries. Items are written one at a time, so a
            // bad handle at index i throws after the items before it are already stored.
            CheckCount(dwNumItems, phServer, ftTimeStamps, vDataValues, pdwQualities);
            ppErrors = Marshal.AllocCoTaskMem(4 * dwNumItems);
            for(int i = 0; i < dwNumItems; i++)
            {
                IArchiveItemHandle item = GetItemHandle(phServer[i]);
                // The timestamp goes through the same FILETIME-to-UTC conversion as
                // IDataArchive.WriteValue, and the quality int is reinterpreted as a uint.
                Write(vDataValues[i], (uint)pdwQualities[i], HDAInterop.FromOPCHDA_FILETIME(ftTimeStamps[i]).FILETIMEToDateTimeUtc(), item);
                Marshal.WriteInt32(ppErrors, 4*i, 0);
            }
        }

        void IOPCHDA_SyncUpdate.Replace(int dwNumItems, int[] phServer, OPCHDA_FILETIME[] ftTimeStamps,
            object[] vDataValues,
            int[] pdwQualities, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncUpdate.InsertReplace(int dwNumItems, int[] phServer, OPCHDA_FILETIME[] ftTimeStamps,
            object[] vDataValues,
            int[] pdwQualities, out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncUpdate.DeleteRaw(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumItems,
            int[] phServer,
            out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }

        void IOPCHDA_SyncUpdate.DeleteAtTime(int dwNumItems, int[] phServer, OPCHDA_FILETIME[] ftTimeStamps,
            out IntPtr ppErrors)
        {
            throw new COMException("Метод не реализован", E_NOTIMPL);
        }
        #endregion

        #region private data
        private class ClientHandle
        {
            public int Client;
            public IArchiveItemHandle SourceID;
        }
        /// <summary>
        /// Standard COM HRESULTs, either written into per-item error arrays or carried by a
        /// COMException.
        /// </summary>
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        double _maxSize, _maxTime;
        int _runtimeMode;
        /// <summary>
        /// The list index is the OPC HDA server handle, and a null slot is free. Every method that
        /// reads or changes the list after construction locks the list itself.
        /// </summary>
        readonly List<ClientHandle> _handles = new List<ClientHandle>();
        /// <summary>
        /// The data provider ID for _objectItem, set by the ObjectItem setter; it stays 0 until
        /// then.
        /// </summary>
        int _providerId;
        ITreeItemHlp _objectItem;
        private IArchiveItemHandle GetItemHandle(int hServer)
        {
            lock (_handles)
            {
                // Negative, too large and released handles are all rejected with
                // ArgumentOutOfRangeException, which reaches COM callers as a failed HRESULT.
                if (hServer < 0 || hServer >= _handles.Count || _handles[hServer] == null)
                    throw new ArgumentOutOfRangeException("hServer", hServer, "Некорректный дескриптор");
                return _handles[hServer].SourceID;
            }
        }

        private static void CheckCount(int count, params Array[] arrays)
        {
            if (count < 0)
                throw new COMException("Некорректное количество элементов", E_INVALIDARG);
            foreach (Array array in arrays)
            {
                // A null array passes only when count is 0, and arrays longer than count are
                // accepted. With count 3, a two-element array or a null array throws E_INVALIDARG.
                if (array == null ? count > 0 : array.Length < count)
                    throw new COMException("Некорректное количество элементов", E_INVALIDARG);
            }
        }

        public ComToNetDataArchive()
        {
            _handles.Add(new ClientHandle()); // 0 subscription handle must be invalid
        }

        private DataServer Server 
        {
            get
            {
                // Evaluated on every access. When an object item is set, the DataServer service
                // comes from that item's project, and the item is cast to ITreeObjectHlp to reach
                // it. Otherwise the service comes from the current project.
                if (_objectItem != null)
                    return ((ITreeObjectHlp)_objectItem).Project.GetService<DataServer>();
                return SelbeLiaHlp.Instance.CurrentProject.GetService<DataServer>();
            } 
        }

        private DataProviderBase Provider
        {
            // Looked up by _providerId on every access, so it follows changes to ObjectItem.
            get { return Server.GetProviderByID(_providerId); }
        }
        #endregion

    }
}
