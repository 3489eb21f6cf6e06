/*
 * Data requests move through a fixed set of states, and the cache readback and processing chain
 * run once every archive item has been reported complete. Statistics timers follow each state
 * change. A file provider lazily builds per-archive objects, keyed by tree item ID, and per-pin
 * helpers, keyed by unique ID, under lock(this). It reads and writes layer 1 only. A memory
 * provider marks each request complete as soon as it is added. SetState is the one place request
 * state changes, and it runs under a lock on the request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Text;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Types;
using SelbeLia.Archive;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Data.Adapters;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Common;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLiaLib;

namespace SelbeLia.Archive.Data.Requests
{	
	/// <summary>
	/// The archive items array fixes how many item completions SetState must collect before a
	/// Completed state takes effect.
	/// </summary>
	public class DataRequestBase
	{
		public readonly IArchiveItemHandle[] ArchiveItems;
		public DataRequestStatistics Statistics;
		public delegate void RequestStateChangedDelegate(DataRequestBase request, RequestState newState);
        /// <summary>
        /// The event is raised inside the request's lock. It is cleared once a terminal state is
        /// reached, so handlers hear about that state and nothing after it.
        /// </summary>
        public event RequestStateChangedDelegate RequestStateChanged;

		private readonly DateTime _created = DateTime.Now;
        public string RequestID;
        #region State
        public enum RequestState
        {
            Created,
            NotNeedProcessing, // Запрос не нужно передавать провайдеру. Например, если выбрали значения из кеша
            Waiting,
            Processing,
            Completed,
            Removed
        }

        private RequestState _state = RequestState.Created;
        /// <summary>
        /// Counts the items that providers have reported complete so far, summed across every
        /// Completed call.
        /// </summary>
        private Int32 _completedCount = 0;
		#endregion
		public DataRequestBase(IArchiveItemHandle[] archiveItems)
		{
			ArchiveItems = archiveItems;
			Statistics = new DataRequestStatistics(this);
		}
        #region Properties
        public ProcessingStruct[] Processing { get; set; }
		public bool ImmediateRead { get; set; }
		public ItemResult[] Results { get; set; }
		public ItemResult[] ProcessedResults { get; set; }
		public DataServer Server { get; set; }

		/// <summary>
		/// Removed counts as completed, so a waiter stops waiting when a request is dropped as well
		/// as when it finishes.
		/// </summary>
		public bool Completed
		{
			get { return _state == RequestState.Completed || 
						_state == RequestState.NotNeedProcessing || 
						_state == RequestState.Removed; }
		}

        public RequestState State { get { return _state; } }
        #endregion

        public bool WaitCompleted(TimeSpan timeout)
        {
            // Passes Completed as the condition and returns whatever the form's Wait reports for
            // the timeout.
            return UI.DataRequestForm.Wait(timeout, () => Completed);
        }
		
		public void SetState(RequestState state)
		{
			// With a count of zero, a Completed call through this overload only takes effect if
			// earlier calls have already covered every item.
			SetState(state, 0);
		} 
		
		public void SetState(RequestState state, Int32 completedCount)
		{
			lock (this)
			{
				if (state == RequestState.Completed)
				{
					// Partial completions accumulate. For example, with 3 items, one provider
					// reporting 2 gives 2 < 3 and returns. A second provider reporting 1 brings
					// the total to 3, and the transition goes ahead.
					_completedCount += completedCount;
					if (_completedCount < ArchiveItems.Length)
						return;
				}
				// Cache readback applies only to DataRequest instances that still hold a server.
				// Other request types change state without it.
				if ((state == RequestState.Completed || state == RequestState.NotNeedProcessing) && Server != null && (this is DataRequest))
				{
					// Results are read from the cache only when processing steps exist or an
					// immediate read was asked for. Otherwise Results stays as it was.
					if ((Processing != null && Processing.Length > 0) || ImmediateRead)
					{
						Results = Server.ReadFromCache((DataRequest)this);
						// Each processed entry is a new ItemResult that starts with the raw
						// Values. Reassigning Values on the copy leaves the matching entry in
						// Results pointing at the raw values.
						List<ItemResult> processedList = new List<ItemResult>();
						foreach (ItemResult res in Results)
							processedList.Add(new ItemResult(res.Item) { Values = res.Values });
						ProcessedResults = processedList.ToArray();
						if (Processing != null)
						{
							// Steps run in array order, and each one receives the previous step's
							// output. With steps A then B, each item ends up with B(A(values)).
							foreach (ProcessingStruct calc in Processing)
							{
								foreach (ItemResult itemRes in ProcessedResults)
									itemRes.Values = calc.ProcessingDelegate(itemRes.Values, calc.Args);
							}
						}
					}
				}
				// The state is stored after the results are built, so handlers invoked next
				// already see Results and ProcessedResults filled.
				_state = state;
				Statistics.OnStateChanged(state);
				if (RequestStateChanged != null)
					RequestStateChanged(this, state);
				// Once terminal, handlers and the server reference are dropped. Later calls then
				// skip cache readback because Server is null.
				if (_state == RequestState.Removed || _state == RequestState.Completed || _state == RequestState.NotNeedProcessing)
				{
					RequestStateChanged = null;
					Server = null;
				}
			}
		}

		public override string ToString()
		{
			return _state + " " + _created;
		}
	}

	/// <summary>
	/// Статистика выполнения запроса данных
	/// </summary>
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class DataRequestStatistics
	{
		private readonly DataRequestBase _request;

		/// <summary>
		/// Measures the time from the request entering Waiting until processing begins.
		/// </summary>
		private HighPerformanceTimer _timeAddRequest = new HighPerformanceTimer();
		public TimeSpan TimeFromAddRequest { get { return _timeAddRequest.CurrentDuration; } }
		/// <summary>
		/// Measures the time from the start of processing until the Completed transition.
		/// </summary>
		private HighPerformanceTimer _timeStartProcessing = new HighPerformanceTimer();
		public TimeSpan TimeFromStartProcessing { get { return _timeStartProcessing.CurrentDuration; } }

		/// <summary>
		/// Интервалы, которые не удалось прочитать
		/// </summary>
		private IntervalsList _intervals = new IntervalsList();
		/// <summary>
		/// The intervals are replaced, not merged, by each OnEndItemProcessing call, so they
		/// reflect the last item reported.
		/// </summary>
		public IntervalsList LeftIntervals { get { return _intervals; } }

		private int _values;
		public int ReadValues { get { return _values; } set { _values = value; } }
		
		private int _requests = 0;
		public int RequestsCount { get { return _requests; } set { _requests = value; } }

		public DataRequestStatistics(DataRequestBase request)
		{
			_request = request;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(_request.ToString());
			sb.AppendFormat(" Wait={0}", (int)TimeFromAddRequest.TotalMilliseconds);
			// Execute time is printed only once processing has started. Request counts and left
			// intervals are printed only after completion.
			if (_request.State == DataRequestBase.RequestState.Processing || _request.State == DataRequestBase.RequestState.Completed)
				sb.AppendFormat(" Execute={0}", (int)TimeFromStartProcessing.TotalMilliseconds);
			if (_request.State == DataRequestBase.RequestState.Completed)
				sb.AppendFormat(" Requests={0} ReadValues={1} Left={2} ", RequestsCount, ReadValues, LeftIntervals);
			return sb.ToString();
		}

        /// <summary>
        /// Request and value counts add up across items, while the intervals are overwritten by the
        /// latest call.
        /// </summary>
        public void OnEndItemProcessing(Int32 requests, Int32 values, IntervalsList intervals)
        {
            _requests += requests;
            _values += values;
            _intervals = intervals;
        }

        public void OnStateChanged(DataRequestBase.RequestState state)
        {
            // Created, NotNeedProcessing and Removed leave both timers untouched. So for a request
            // that never entered Processing, the execution timer is never started.
            switch (state)
            {
                case DataRequestBase.RequestState.Waiting:
                    _timeAddRequest.Start();
                    break;
                case DataRequestBase.RequestState.Processing:
                    _timeAddRequest.Stop();
                    _timeStartProcessing.Start();
                    break;
                case DataRequestBase.RequestState.Completed:
                    _timeStartProcessing.Stop();
                    break;
            }
        }
	}

	/// <summary>
	/// Because SetState's readback checks for DataRequest, requests of this type never read from
	/// the cache or run processing.
	/// </summary>
	public class DataRequestItemsIntervals : DataRequestBase
	{
		public DataRequestItemsIntervals(IArchiveItemHandle[] archiveItems)
			: base(archiveItems)
		{
		}
	}
}
namespace SelbeLia.Archive.Data.Providers
{
    class COMFileDataProvider : DataProviderBase, IDisposable
    {
        /// <summary>
        /// Archive helpers keyed by the archive tree item ID and reused across pins of that
        /// archive.
        /// </summary>
        private Dictionary<int, DataArchiveHlp> _comArchives;
        /// <summary>
        /// Pin helpers registered by InitParameter, keyed by the handle's UniqueID, which
        /// GetItemArchive checks first.
        /// </summary>
        private Dictionary<string, PinDataArchiveHlp> _pinArchives;
        public COMFileDataProvider(DataServer server)
            : base(server, "Файловый архив")
        {
            _comArchives = new Dictionary<int, DataArchiveHlp>();
            _pinArchives = new Dictionary<string, PinDataArchiveHlp>();
            _id = -1; // Нужно указать перед всеми событиями
        }
        public override DBObjectManager ObjectManager
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        protected override void Start()
        {
        }
        public override void InitParameter(PinCache pin)
        {
            ITreeItemHlp parent;
            // When there is no host item, the RT system host serves as the archive owner.
            ITreeObjectHlp owner = pin.ArchiveItemHandle.HostItem; // Параметры все мет. Поэтому нужно это условие
            if (owner != null)
                parent = owner.GetParent(EParentType.ptArchive);
            else
                parent = _server.Project.RTSystemHost;
            DataArchiveHlp archive = GetArchiveForObject(parent);
            lock (this)
            {
                // The item is switched to write-by-time mode before its pin helper is cached.
                archive.DataArchive.SetItemWriteMode(pin.ArchiveItemHandle.ItemID, EDataArchiveWriteMode.dawmByTime, 0, 0, 0);
                _pinArchives[pin.ArchiveItemHandle.UniqueID] = archive.GetPin(pin.ArchiveItemHandle.ItemID);
            }
            base.InitParameter(pin);
        }
        /// <summary>
        /// Архиватор БД тоже регистрирует запросы, т.к. в запросе может быть интревал сохраненный архиватором
        /// </summary>
        /// <param name="requestID"></param>
        /// <param name="request"></param>
        public override void AddRequest(string requestID, DataRequestBase request)
        {
            // This provider serves layer 1 only, so a higher preferred layer is lowered. For
            // example, 3 becomes 1, while 0 and 1 are left as they are.
            if (request is DataRequest && ((DataRequest)request).PrefferedLayer > 1)
                ((DataRequest)request).PrefferedLayer = 1;
            base.AddRequest(requestID, request);
        }
        /// <summary>
        /// Returns the registered helper when one exists. Otherwise the handle is cast to
        /// ITreePinHlp to find its archive, so an unregistered handle of another type throws
        /// InvalidCastException. The fallback helper is not stored.
        /// </summary>
        private PinDataArchiveHlp GetItemArchive(IArchiveItemHandle archiveItem)
        {
            lock (this)
            {
                PinDataArchiveHlp pin;
                if (_pinArchives.TryGetValue(archiveItem.UniqueID, out pin))
                    return pin;
                ITreeItemHlp parent = ((ITreePinHlp)archiveItem).GetParent(EParentType.ptArchive);
                return GetArchiveForObject(parent).GetPin(archiveItem.ItemID);
            }
        }
        /// <summary>
        /// There are two paths. In runtime mode with a non-negative component index, the item's own
        /// archive is wrapped, and a cross-computer adapter type is refused. Otherwise a new COM
        /// archive is created from its class ID, given the item, a size limit (default 3) and a
        /// time limit (default 30), and then cached. Only this second path adds to _comArchives.
        /// </summary>
        private DataArchiveHlp GetArchiveForObject(ITreeItemHlp archiveItem)
        {
            lock (this)
            {
                DataArchiveHlp archive;
                if (!_comArchives.TryGetValue(archiveItem.ID, out archive))
                {
                    IArchiveCommon cometArchive;
                    if (_server.RTMode && archiveItem.CompIndex >= 0)
                    {
                        cometArchive = (IArchiveCommon)archiveItem.DataArchive;
                        if (cometArchive is ComToNetDataArchive)
                            throw new InvalidOperationException("Должен был вернуться proxy архива другого компьютера");
                        archive = new DataArchiveHlp(cometArchive, false);
                    }
                    else
                    { // IHD уже должен быть dispose
                        cometArchive = (IArchiveCommon)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("23605B94-C10B-47A1-9B25-7A7F959A9ED5")));
                        cometArchive.ObjectItem = archiveItem.TreeItem;
                        cometArchive.MaxSize = archiveItem.Properties.GetProperty<double>(CatID.MDB_CATID_RUNTIME, (int)EDataArcProp.dapMaxContentLength, true, 3); // размер архива в мегабайтах
                        cometArchive.MaxTime = archiveItem.Properties.GetProperty<double>(CatID.MDB_CATID_RUNTIME, (int)EDataArcProp.dapMaxArchLenInTime, true, 30);
                        if (_server.RTMode)
                            cometArchive.RuntimeMode = 1; // EAM_RuntimeMode
                        archive = new DataArchiveHlp(cometArchive, false);
                        _comArchives.Add(archiveItem.ID, archive);
                    }
                }
                return archive;
            }
        }
        protected override void StoreParameterValue(IArchiveItemHandle archiveItem, int layer, List<PinValue> value)
        {
            // Values for any layer other than 1 are silently discarded.
            if (layer != 1)
                return;
            // Each value is written as its own one-element array, and the pin helper is looked up
            // again for every value.
            foreach (PinValue pinValue in value)
            {
                PinDataArchiveHlp archive = GetItemArchive(archiveItem);
                archive.Add(new PinValue[] { pinValue });
            }
        }
        protected override void ReadItemTimes(PinCache pin)
        {
            PinDataArchiveHlp pinArch = GetItemArchive(pin.ArchiveItemHandle);
            pin.FirstTime = pinArch.FirstItemTime;
            pin.LastTime = pinArch.LastItemTime;
            // The first and last times come from the file archive itself, so the pin is told not
            // to refresh its last time.
            pin.RefreshLastTime = false;
        }
        protected override List<PinValue> GetValues(IArchiveItemHandle archiveItem, bool bounds, int layer, Interval interval, int maxValues)
        {
            // Any layer other than 1 yields an empty list rather than an error.
            if (layer != 1)
                return new List<PinValue>();
            return new List<PinValue>(GetItemArchive(archiveItem).Read(interval.Start, interval.End, maxValues, bounds));
        }
        public override SelbeLia.Archive.Data.Persistence.DataProviderSettings CreateDefaultSettings()
        {
            return new COMFileDataProviderSettings();
        }
        public override bool CleanupData(RTCycle cleanupCycle)
        {
            // Если удалить все значения до определенного времени, могут остаться интервалы,
            // которые указывают на их существования, даже если они удалены (например если это циклический параметр)
            // Поэтому настройка не работает
            return false;
        }
        /// <summary>
        /// Only one layer is stored, which matches the layer 1 checks in StoreParameterValue and
        /// GetValues.
        /// </summary>
        public override bool CanStoreMultipleLayers
        {
            get
            {
                return false;
            }
        }
        public override void ClearArchiveContentForObject(ITreeItemHlp item, uint flags)
        {
            // The archive content is cleared with the given flags before the base provider does
            // its own clearing for the item.
            GetArchiveForObject(item).ArchiveCommon.ClearArchiveContent(flags);
            base.ClearArchiveContentForObject(item, flags);
        }
        protected override int CleanupParamData(IArchiveItemHandle archiveItem, int layer, DateTime minTime, int valuesCount, bool cleanupCycle)
        {
            // For tree pins, all of the item's content in its parent archive is cleared with flag
            // 0, whatever minTime says. The base call then produces the returned count.
            if (archiveItem is ITreePinHlp)
            {
                ITreePinHlp pin = (ITreePinHlp)archiveItem;
                GetArchiveForObject(pin.ParentObject).DataArchive.ClearArchiveContentForItem(pin.ID, 0);
            }
            return base.CleanupParamData(archiveItem, layer, minTime, valuesCount, cleanupCycle);
        }
        public override double GetRealSize(ITreeItemHlp item)
        {
            return GetArchiveForObject(item).ArchiveCommon.RealSize;
        }
        public override int GetRealTime(ITreeItemHlp item)
        {
            return GetArchiveForObject(item).ArchiveCommon.RealTime;
        }
        public void Dispose()
        {
            // Runtime mode is reset to 0 before each archive is disposed. Clearing the dictionary
            // afterwards means a second Dispose call has nothing left to visit.
            foreach (DataArchiveHlp archive in _comArchives.Values)
            {
                archive.ArchiveCommon.RuntimeMode = 0;
                archive.Dispose();
            }
            _comArchives.Clear();
        }
    }
}

namespace SelbeLia.Archive.Data.Providers
{
    /// <summary>
    /// Keeps no per-request work: every added request is reported complete straight away.
    /// </summary>
    public class MemoryDataProvider : DataProviderBase
    {
        public MemoryDataProvider(DataServer server)
            : base(server, "Архив в памяти")
        { 
            _id = -2; // Нужно указать перед всеми событиями
        }
        public override DBObjectManager ObjectManager
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// The base registration is skipped. The request's item count is reported as completed, so
        /// if that count covers all items, SetState finishes the request and runs the cache
        /// readback.
        /// </summary>
        public override void AddRequest(string requestID, DataRequestBase request)
        {
            // Т.к. все значения держим в памяти
            request.SetState(DataRequestBase.RequestState.Completed, GetItemsCountInRequest(request));
        }

        public override DataProviderSettings CreateDefaultSettings()
        {
            return new MemoryDataProviderSettings();
        }
        /// <summary>
        /// Writing is never reported as stopped for this provider.
        /// </summary>
        public override bool StopWrite
        {
            get
            {
                return false;
            }
        }
    }
}
