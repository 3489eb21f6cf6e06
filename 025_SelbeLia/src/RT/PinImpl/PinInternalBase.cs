/*
 * Base class for runtime function-block pins that holds one current value (value, quality,
 * timestamp) and moves incoming data through conversion, archiving, scan methods and change
 * notification. Values arrive mainly through ReceiveValue, which is reached from
 * IPinDataTransfer.Receive, IPinDataInfo.DirectReceive and the INetRTPin.Value setter, and
 * directly through SetValue, SetValidity and SetTimeStamp. Each write builds a new PinValue and
 * swaps it into the volatile _value, usually under lock(this), sets _dataChanged, and calls Notify
 * after the lock is released. SetHost must run before FullName or HostTreePin can resolve the
 * owning tree object, and SetArchive must run before anything is written to the data server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Types;
using SelbeLia.FB;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using IPinInternal = SelbeLia.Interfaces.IPinInternal;
using IPinDataTransfer = SelbeLia.Interfaces.IPinDataTransfer;
using IPinDataInfo = SelbeLia.Interfaces.IPinDataInfo;
using IScanMethod = SelbeLia.Interfaces.IScanMethod;

namespace SelbeLia.RT.PinImpl
{
    /// <summary>
    /// 
    /// Внимание!  Код установки/чтения значение выполняется на произвольном потоке вычислений ФБ.
    /// Нужно соблюдать осторожность при работе с данными, прежде всего при уведомлениях. 
    /// </summary>
    [ComVisible(true)]
    [Guid("7407E870-EF15-46f3-ADEA-6C15671D8FF2")]
    [ClassInterface(ClassInterfaceType.None)]
    [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")]
    [ComSourceInterfaces(typeof(My_IPinDataEvents))]
    public abstract class PinInternalBase : INetRTPin, IPin, IPinInternal, IPinScan, IPinDataInfo, IPinDataTransfer, ILockInternal {
        /// <summary>
        /// Pin name inside its direct host; LongName prefixes it with the names of enclosing pin
        /// groups.
        /// </summary>
        protected string _name;
        protected object _host;
        /// <summary>
        /// Function block found by SetHost by climbing past pin groups; HostTreeObject reads it to
        /// reach the configuration tree.
        /// </summary>
        protected IFastFBInternal _fb;
        protected IFB _netFb;
        protected Type _valueType;
        protected bool _onlyScanByChange;
        /// <summary>
        /// Set by every value, quality or time write even when nothing differs; cleared only by
        /// ClearChangedFlag or ReInit.
        /// </summary>
        protected bool _dataChanged;

        /// <summary>
        /// Stays -1 until SetID assigns an id, and is put back to -1 by ReInit.
        /// </summary>
        protected int _id = -1;
        protected bool _enableSourceValues = true;
        protected TMode _transferMode = TMode.TInvokeOnly;

        /// <summary>
        /// Volatile so a reader on another thread sees the latest PinValue reference; readers such
        /// as get_Data and Notify copy it into a local so value, time and quality come from one
        /// snapshot. The starting state (null, CommFailure, DateTime.MinValue) is also the one
        /// ReInit restores.
        /// </summary>
        protected volatile PinValue _value = new PinValue(null, new PinQuality(OpcQualityBits.CommFailure), DateTime.MinValue);
        private bool _enable = true;
        private ValueTypeGroup _valueTypeGroup;
        /// <summary>
        /// Scan handlers with their pin indexes, called by SendNewValue in the order AddScan added
        /// them.
        /// </summary>
        private readonly List<ScanMethodData> _scanMethods = new List<ScanMethodData>();
        private IDataServer _dataServer;
        private IArchiveItemHandle _archiveHandle;
        private readonly QuickEvent<INetRTPin, PinValue> _valueChangedEvent;

        /// <summary>
        /// Filled on the first FullName read and never reset here, so later host changes do not
        /// alter it.
        /// </summary>
        private string _fullName;
        private ITreePinHlp _hostTreePin;

        /// <summary>
        /// Interval-index thresholds read from the quality; CanConvertIntervalToNewType tests them
        /// from the highest down, and ReceiveValue uses the 24575 one to detect enum formatting for
        /// string pins.
        /// </summary>
        private const short g_sFirstDiscrIndex = 20479;
        private const short g_sFirstEnumIndex = 24575;
        private const short g_sFirstIntervalEnumIndex = 28671;

        public event My_IPinDataEvents_PinDataChangedEventHandler PinDataChanged;
        public event Action ConnectionsRemoved;

        public PinInternalBase() {
            // Each instance gets the next value of a static counter that starts at 0.
            _number = _nextNumber++;
            _valueChangedEvent = new QuickEvent<INetRTPin, PinValue>(this, false);
        }

        public abstract PinTypes Type { get; }

        public abstract int Request(int lWave);

        public abstract int TransferRequest(int lWave);

        /// <summary>
        /// Picks the concrete pin class: Pin with multiPinMode gives MultiPinInternal, Pin without
        /// it gives PinInternal, and any other pin type gives PoutInternal. HostTreePin is set only
        /// when a host pin is passed; otherwise it is resolved lazily on first read.
        /// </summary>
        public static PinInternalBase CreateNew(PinType pinType, bool multiPinMode, ITreePinHlp hostPin) {
            PinInternalBase res;
            if (pinType == PinType.Pin && multiPinMode)
            {
                res = new MultiPinInternal();
            }
            else if (pinType == PinType.Pin)
            {
                res = new PinInternal();
            }
            else
            {
                res = new PoutInternal();
            }
            if (hostPin != null)  res.HostTreePin = hostPin;
            return res;
        }

        #region IPin members

        string IPin.Name {
            get { return _name; }
        }

        public string LongName
        {
            // Walks up the host chain while the host is an IPinGroup, putting each non-empty group
            // name in front. Example: pin "T" in group "B" inside group "A" gives "A.B.T"; if "B"
            // has an empty name the result is "A.T".
            get
            {
                var parentGroup = _host as IPinGroup;
                var longName = _name;
                while (parentGroup != null)
                {
                    var parentGroupName = parentGroup.NamePinGrp;
                    longName = String.IsNullOrEmpty(parentGroupName)
                        ? longName
                        : parentGroupName + "." + longName;
                    parentGroup = parentGroup.Host as IPinGroup;
                }
                return longName;
            }
        }

        object IPin.Host {
             get { return _host; }
        }

        object IPin.Value {
             get { return _value.Value; }
        }

        DateTime IPin.TimeStamp {
             get { return _value.Time; }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Runtime.InteropServices.Marshal.GetNativeVariantForObject(System.Object,System.IntPtr)")]
        uint IPin.Validity {
             get { return _value.Quality.Code; }
        }

        string IPin.InvalidityReason {
             get { return _value.Quality.ToString(); }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.InteropServices.Marshal.GetNativeVariantForObject(System.Object,System.IntPtr)")]
        int IPin.ValueType {
             // Maps the current .NET value type to a VARIANT type code for COM callers.
             get { return (int)_valueType.GetVarTypeFromTypeWithNull(); }
        }

        int IPin.Id {
            get { return _id; }
        }

        /// <summary>
        /// Only the OPC quality bits are replaced and the rest of the current quality code is kept;
        /// the write goes through SetValidity so locking, the change flag and notification all
        /// apply.
        /// </summary>
        public void SetOpcQuality(OpcQualityBits quality)
        {
            PinQuality qcode = _value.Quality;
            qcode.OpcQualityBits = quality;
            SetValidity((uint)qcode);
        }
        #endregion
        #region MS pin internal implementation

        /// <summary>
        /// The same local val is passed by ref to each handler in turn, so a value replaced by one
        /// handler is what the next one sees. A negative result throws and the remaining handlers
        /// are not called; HaltPin stops the loop and returns false.
        /// </summary>
        protected bool SendNewValue(PinValue value, bool newRequest) {
            object val = value.Value;
            foreach (ScanMethodData data in _scanMethods) {
                int result = data.Handler.NewValue(data.Index, ref val, value.Quality.Code, 1);
                if (result < 0) {
                    throw new InvalidOperationException("Ошибка " + result + " при вызове IScanMethod.NewValue " + data.Handler);
                }
                // Возвращаем от метода сканирования код HaltPin, если не хотим обрабатывать значение дальше.
                if (result == (int)ScanMethodResult.HaltPin) {
                    return false;
                }
            }
            return true;
        }

        void IPinInternal.SetName(string wszName) {
            _name = wszName;
        }

        void IPinInternal.SetValueType(int vtValue) {
            // The ValueType setter also recomputes the value type group.
            ValueType = vtValue.GetTypeFromVarType();
            //If the specified type is different from the current reset the value
            if (_value.Value != null && _value.GetType() != _valueType)
            {
                //Convert the value
                _value = new PinValue(_value.Value.Convert(_valueType), _value.Quality, _value.Time);
            }
        }
        /// <summary>
        /// A null host clears the function block and returns early. Otherwise, if the host is a pin
        /// group, the loop climbs to the outermost group and takes its host as the function block;
        /// for example, pin in G1 inside G2 inside FB gives FB. A host that is not an
        /// IFastFBInternal makes the cast throw.
        /// </summary>
        void IPinInternal.SetHost(object pDispHost) {
            _host = pDispHost;
            if (pDispHost == null) {
                _fb = null;
                return;
            }
            IPinGroup pHost = _host as IPinGroup;
            if (pHost == null) {
                _fb = (IFastFBInternal)_host;
            } else {
                while (pHost.Host is IPinGroup) {
                    pHost = (IPinGroup)pHost.Host;
                }
                _fb = (IFastFBInternal)pHost.Host;
            }
            if (_fb == null) {
                throw new InvalidOperationException();
            }
            _netFb = _fb as IFB;
        }

        /// <summary>
        /// A value whose type differs from the pin type is converted first; if that fails, the
        /// quality gets DeviceFailure (with notification) and ArgumentException is thrown. Quality
        /// and timestamp are kept and only the value changes.
        /// </summary>
        void IPinInternal.SetValue(ref object pvarValue) {
			object value = pvarValue;

            //Проверяем соответствия типа присваямого значения типу пина
            if (value != null && _valueType != null && value.GetType() != _valueType)
            {
                try
                {
                    value = value.Convert(_valueType);
                }
                catch (Exception ex)
                {
                    SetOpcQuality(OpcQualityBits.DeviceFailure);
                    _dataChanged = true;
                    throw new ArgumentException(
                        "Не удается присвоить значение " + pvarValue + 
                        " переменной " + FullName + " типа " + _valueType);
                }
            }
			bool valueUpdated;
            PinValue newValue;
			// The compare and the swap happen under the lock so concurrent locked writers cannot
			// interleave between them; scan methods and listeners run after the lock is released.
			lock ( this ) {
                 newValue = new PinValue(value, _value.Quality, _value.Time);

                 valueUpdated = !_value.Equals(newValue);
                _value = newValue;
				_dataChanged = true;
            }
            // Scan methods get only non-null values, and they get them even when the value did not
            // change.
            if (value != null)
            {
                SendNewValue(newValue, false);
            }
			if (valueUpdated) {
                Notify();
			}
        }

        /// <summary>
        /// Replaces only the quality code and keeps the value and timestamp; listeners are notified
        /// only if the resulting PinValue differs.
        /// </summary>
        public virtual void SetValidity(uint dwValidity) {
            bool valueUpdated;
            lock (this) {
                PinValue newValue = new PinValue(_value.Value, dwValidity, _value.Time);
                valueUpdated = !_value.Equals(newValue);
                _value = newValue;
                _dataChanged = true;
            }
            if (valueUpdated) {
                Notify();
            }
        }

        void IPinInternal.SetTimeStamp(_FILETIME fTime) {
            // The FILETIME is converted to a UTC DateTime; value and quality are kept.
            PinValue newValue = new PinValue(_value.Value, _value.Quality, fTime.FILETIMEToDateTimeUtc());
            bool valueUpdated = !_value.Equals(newValue);
            _value = newValue;
            _dataChanged = true;
            if (valueUpdated) {
                Notify();
            }
        }

        void IPinInternal.SetID(int nID) {
            _id = nID;
        }

        /// <summary>
        /// Returns 0 when data changed and 1 otherwise, following the COM S_OK/S_FALSE convention.
        /// </summary>
        int IPinInternal.IsDataChanged() {
            return _dataChanged ? 0 : 1;
        }

        void IPinInternal.ClearChangedFlag() {
            _dataChanged = false;
        }

        void IPinInternal.GetFB(out object ppUnkFB) {
            ppUnkFB = _fb;
        }

        void IPinInternal.GetTimeStamp(out _FILETIME pfTime) {
            pfTime = SelbeLiaConversions.DateTimeUtcToFILETIME(_value.Time);
        }

        /// <summary>
        /// Raises ConnectionsRemoved; ReInit calls it as its last step.
        /// </summary>
        public virtual void RemoveConnections() {
            if (ConnectionsRemoved != null) {
                ConnectionsRemoved();
            }
        }
             
        void IPinInternal.get_Data(IntPtr pvarValue, IntPtr pfTime, IntPtr pdwValidity) {
            // Every output pointer is optional; IntPtr.Zero skips that output.
            var val = _value;
            if (pvarValue != IntPtr.Zero) {
                Marshal.GetNativeVariantForObject(val.Value, pvarValue);
            }
            if (pfTime != IntPtr.Zero) {
                Marshal.StructureToPtr(SelbeLiaConversions.DateTimeUtcToFILETIME(val.Time), pfTime, false);
            }
            if (pdwValidity != IntPtr.Zero) {
                Marshal.WriteInt32(pdwValidity, (int)val.Quality.Code);
            }
        }

        /// <summary>
        /// hServer is kept as the archive item id. A null archive drops the data server and cached
        /// handle; otherwise the handle is cached only when the server allows it, and ArchiveHandle
        /// looks it up on every write if not.
        /// </summary>
        void IPinInternal.SetArchive(object newVal, uint hServer) {
            _archiveId = (int)hServer;
            _pArchive = newVal;
            if (newVal == null)
            {
                _dataServer = null;
                _archiveHandle = null;
                return;
            }
            _dataServer = RTManager.Instance.Project.GetService<IDataServer>();
            if (_dataServer.CanCacheItemHandle(_archiveId))
            {
                _archiveHandle = _dataServer.GetItemHandle(_archiveId);
            }
        }

        /// <summary>
        /// Restores the per-run state to the constructed defaults and raises ConnectionsRemoved.
        /// Name, host, function block, cached full name, host tree pin and archive id are kept.
        /// </summary>
        public virtual void ReInit() {
            _value = new PinValue(null, new PinQuality(OpcQualityBits.CommFailure), DateTime.MinValue);
            ValueType = null;
            _id = -1;
            _enable = true;
            _dataChanged = false;
            _enableSourceValues = true;
            _transferMode = TMode.TInvokeOnly;
            _scanMethods.Clear();
            _dataServer = null;
            _archiveHandle = null;
            RemoveConnections();
        }

        public void SetFlags(uint dwMask, uint dwFlags) {
        }

        public void GetArchive(out object pArchive, out uint hServer) {
            pArchive = _pArchive;
            hServer = (uint)_archiveId;
        }

        protected void AddToArchive() {
            // Nothing is written without a data server or with a null value.
            if (_dataServer == null || _value.Value == null) {
                return;
            }
            _dataServer.Write(ArchiveHandle, _value);
        }

        #endregion

        #region IPinScan members
        /// <summary>
        /// Duplicates are not checked, so a handler added twice is called twice by SendNewValue.
        /// </summary>
        void IPinScan.AddScan(object piDispSM, int lPinIndex) {
            var data = new ScanMethodData((IScanMethod)piDispSM, lPinIndex);
            _scanMethods.Add(data);
        }

        void IPinScan.DeleteAllScans() {
            _scanMethods.Clear();
        }

		/// <summary>
		/// An out-of-range index throws from List indexing.
		/// </summary>
		public object get_ScanMethod(int index, out int pPinIndex) {
			pPinIndex = _scanMethods[index].Index;
			return _scanMethods[index].Handler;
		}

		public int ScanCount {
			get { return _scanMethods.Count; }
		}

        /// <summary>
        /// Returns false when the value was rejected or only archived, and true when it became the
        /// pin's current value.
        /// </summary>
        public bool ReceiveValue(PinValue value, ReceiveValueFlags flags)
        {
            // && binds tighter than ||: the value is rejected either when the pin is disabled and
            // rvfNotCheckEnable is absent, or when source values are disabled and rvfNotSource is
            // absent.
            if (!_enable && (flags & ReceiveValueFlags.rvfNotCheckEnable) == 0 ||
                !_enableSourceValues && (flags & ReceiveValueFlags.rvfNotSource) == 0) {
                return false;
            }
            object newVal;
            DateTime timeVal;
            PinQuality qualityVal;
            bool valueChanged;
            bool timeChanged;
            // Архивное чтение. Достаточно записать в архив, получать новое состояние не требуется.
            if ((flags & ReceiveValueFlags.rvfOnlyArchiving) != 0 && value.Value != null && _dataServer != null )
            {
                // Archive-only path: the value is converted to the pin type, written, and false is
                // returned, so _value is untouched and no one is notified. A null value or a
                // missing data server falls through to the normal path.
                PinValue archValue;
                if (_valueType != null && value.Value.GetType() != _valueType)
                {
                    archValue = new PinValue(value.Value.Convert(_valueType), value.Quality, value.Time);
                }
                else
                {
                    archValue = value;
                }

                _dataServer.Write(ArchiveHandle, archValue);
                return false;
            }

            // лучше использовать value#Value, так как свойство Value в PinValue может возвращать "DateTime.Now"
            newVal = value.Value;
            timeVal = value.Time;
            qualityVal = value.Quality;
            
            // A null incoming value keeps the current value unless rvfOverwriteNull is set;
            // quality and timestamp are still taken from the incoming value.
            if (value.Value != null || (flags & ReceiveValueFlags.rvfOverwriteNull) != 0)
            {
                // value type is string and interval id is >= 24575 - we have enum format - needs to format value
                if (_valueType == typeof(string) && value.Quality.IntervalIndex >= g_sFirstEnumIndex)
                {
                    // The Scale service turns the value into text, and the interval index bits are
                    // cleared from the quality. Example: a string pin receiving interval index
                    // 25000, which is at least 24575, stores the formatted text.
                    newVal = RTManager.Instance.Project.Scale.FormatValue(value);
                    qualityVal = new PinQuality(value.Quality.AllQualityBits & ~(UInt32)MSQualityBits.IntervalIndexForAllTypes);
                }
                else
                {

                    try
                    {
                        if (_valueType != null && value.Value != null && value.Value.GetType() != _valueType)
                        {
                            //Конвертируем в новый тип
                            newVal = value.Value.Convert(_valueType);
                        }
                        else
                        {
                            // An untyped pin takes its type from the first non-null value it
                            // receives.
                            if (_valueType == null && value.Value != null) ValueType = value.Value.GetType();
                            // Convert to local time if it is UTC
                            if (_valueType == typeof(DateTime) && newVal is DateTime timeLocal)
                            {
                                if (timeLocal.Kind == DateTimeKind.Utc)
                                {
                                    newVal = timeLocal.ToLocalTime();
                                }
                                else if (timeLocal.Kind == DateTimeKind.Unspecified)
                                {
                                    newVal = new DateTime(timeLocal.Ticks, DateTimeKind.Local);
                                }
                            }
                        }
                        // Runs inside the try, so an exception from a subclass hook takes the same
                        // failure path as a failed conversion.
                        CorrectQuality(newVal, ref qualityVal);
                    }
                    catch (Exception ex)
                    {
                        // On failure the previous value is kept. A good incoming quality becomes
                        // the previous quality with DeviceFailure OPC bits, while a bad incoming
                        // quality is kept as is.
                        if (qualityVal.IsGood)
                        {
                            qualityVal = _value != null ? _value.Quality : PinQuality.CommFailure;
                            qualityVal.OpcQualityBits = OpcQualityBits.DeviceFailure;
                        }

                        newVal = _value != null ? _value.Value : null;
                    }
                }
            }
            else
            {
                newVal = _value != null ? _value.Value : null;
            }
            var newPinValue = new PinValue(newVal, qualityVal, timeVal);
            lock (this)
            {
                // rvfValueChanged forces the change; otherwise a change means a different value by
                // Equals or a different raw quality code. A change in timestamp alone is tracked
                // separately in timeChanged.
                valueChanged =  (flags & ReceiveValueFlags.rvfValueChanged) != 0 || !Equals(newVal, _value.Value) || (uint)qualityVal != (uint)_value.Quality;
                timeChanged = (timeVal != _value.Time);
                _value = newPinValue;
                _dataChanged = true;
            }

            // Запись в архив.
            if (newVal!= null && _dataServer != null && (valueChanged || timeChanged) && (flags & ReceiveValueFlags.rvfNotArchiving) == 0)
            {
                _dataServer.Write(ArchiveHandle, newPinValue);
            }

            // Передадим значение наследникам , они должны получить все сообщения независимо от ниже проверки на valueChanged
            // В том числе сюда попадут и сообщения с признаком Request(могут прийти раньше реального значения
            OnReceiveValue(newPinValue,
                valueChanged || (timeChanged && (qualityVal.MSQualityBits & MSQualityBits.CommandValue) != 0), flags);
            
            // Notification happens after the lock is released and can be suppressed with
            // rvfNotNotify.
            if ((valueChanged || timeChanged) && (flags & ReceiveValueFlags.rvfNotNotify) == 0)
            {
                Notify();
            }

            return true;
        }

        /// <summary>
        /// Hook for subclasses to adjust quality after conversion; the base does nothing.
        /// </summary>
        protected virtual void CorrectQuality(object value, ref PinQuality quality)
        {
        }

        protected virtual void OnReceiveValue(PinValue value, bool valueChanged, ReceiveValueFlags flags)
        {
        }

        /// <summary>
        /// Thresholds are checked from the highest down. Examples: 30000 allows string or integer,
        /// 25000 allows string only, 21000 allows float only, 0 allows any group, and 1 to 20478
        /// allows string or integer. Because the index is ushort, &lt;= 0 only matches 0.
        /// </summary>
        protected static bool CanConvertIntervalToNewType(ushort intervalIndex, ValueTypeGroup typeGroup)
        {
            //  INTERVAL_INDEX_FIRST_DISPLAY_INTERVAL_ENUM 28671  // формат номер 3
            //  INTERVAL_INDEX_FIRST_COLOR_ENUM            24575  // формат номер 2
            //  INTERVAL_INDEX_FIRST_DISCR_INDEX           20479  // формат номер 1
            // intervalIndex >= 28671 - Формат номер 3: назначены интервалы с перечислимыми значениями (Дискретные, Цветовые и Диапазонные) – возможны Integer и String
            if (intervalIndex >= g_sFirstIntervalEnumIndex)
            {
                return typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupString ||
                typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupInteger;
            }
            // intervalIndex >= 24575 - Формат номер 2: назначены интервалы с цветовыми значениями - возможны только String
            if (intervalIndex >= g_sFirstEnumIndex)
            {
                return typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupString;

            }

            //intervalIndex >= 20479 - Формат 1: назначены интервалы с дискретными значениями
            if (intervalIndex >= g_sFirstDiscrIndex)
            {
                return typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupFloat;
            }
            //intervalIndex <= 0 - является числом ( не в первых 8 битах ) или null
            if (intervalIndex <= 0)
            {
                return true;
            }

            return typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupString ||
                typeGroup == (ValueTypeGroup)CommonTypeGroup.TypeGroupInteger;
        }

        #endregion
        #region IPinDataInfo members
        void IPinDataInfo.GetScanPeriod(out uint pdwAverage, out uint pdwMin, out uint pdwMax) {
            // All three periods are reported as 0.
            pdwAverage = pdwMin = pdwMax = 0;
        }

        void IPinDataInfo.Enable(int bEnable) {
            // Any nonzero value enables the pin; ReceiveValue checks this flag unless
            // rvfNotCheckEnable is set.
            _enable = (bEnable != 0);
        }

        void IPinDataInfo.DirectReceive(ref object pvarVal, _FILETIME ftTimeStamp, uint dwValidity) {
            // A timestamp that converts to DateTime.MinValue is replaced with the current UTC
            // time. Only rvfDirectReceive is passed, so the enable checks still apply.
            DateTime time = ftTimeStamp.FILETIMEToDateTimeUtc();
            if (time == DateTime.MinValue) {
                time = DateTime.UtcNow;
            }
            ReceiveValue(new PinValue(pvarVal, dwValidity, time), ReceiveValueFlags.rvfDirectReceive);
        }

        int IPinDataInfo.IsEnable() {
            // Returns 0 when enabled and 1 when disabled, the same inverted convention as
            // IsDataChanged.
            return _enable ? 0 : 1;
        }

        public void get_FullName(out string pbstrFullName) {
            pbstrFullName = FullName;
        }

        public String FullName
        {
            // Built as the owning tree object's full name plus "." plus LongName, or LongName
            // alone when no tree object is found. Example: owner "Plant.FB1" and LongName "A.T"
            // give "Plant.FB1.A.T".
            get
            {
                if (_fullName == null)
                {
                    var owner = HostTreeObject;
                    if (owner != null)
                    {
                        _fullName = owner.FullName + "." + LongName;
                        
                    }
                    else
                    {
                        _fullName = LongName;
                    }
                }
                return _fullName;
            }
        }

        protected ITreeObjectHlp HostTreeObject
        {
            // A new helper is created on each read; the result is null unless the function block
            // is an IFBControl whose tree item is an ITreeObject.
            get 
            {
                var fb = _fb as IFBControl;
                if (fb != null)
                {
                    var treeObject = fb.get_TreeItem() as ITreeObject;
                    if (treeObject != null)
                    {
                        return ITreeObjectHlp.CreateHlp(treeObject);
                    }
                }
                return null;
            }
        }
        public ITreePinHlp HostTreePin
        {
            // Resolved lazily and cached; a null result is resolved again on the next read. A host
            // tree object that is not a tree item must itself be an ITreePinHlp, otherwise the
            // cast throws.
            get 
            { 
                if (_hostTreePin == null)
                {
                    // Если родитель имеет тип ERCsTreeItem - то пин размещен в элементе конфигурационного дерева. Получим пин.
                    var treeItem = HostTreeObject as ITreeItemHlp;

                    //если pin вложен не в FB, а в пользовательский тип. то создаем вложенный пин
                    if (treeItem == null)
                    {
                        _hostTreePin = (ITreePinHlp)HostTreeObject;
                    }
                    else
                    {
                        _hostTreePin = (ITreePinHlp)treeItem.GetChild(LongName);
                    }
                }
                return _hostTreePin;
            }
            set
            {
                _hostTreePin = value;
            }
        }
        int IPinDataInfo.OnlyScanByChange {
            set { _onlyScanByChange = (value != 0); }
        }

        bool IPinDataInfo.EnableSourceValues {
            set { _enableSourceValues = value; }
        }
        #endregion
        #region IPinDataTransfer members
        void IPinDataTransfer.Receive(ref object pvarVal, _FILETIME ftTimeStamp, uint dwValidaty, int lFlags) {
            // The flag values -1 and -2 are treated as no flags. A timestamp that converts to
            // DateTime.MinValue becomes the current UTC time, except when rvfLocalTime is set, in
            // which case it is kept.
            if (lFlags == -1 || lFlags == -2) {
                lFlags = 0;
            }
            DateTime time = ftTimeStamp.FILETIMEToDateTimeUtc();
            if (time == DateTime.MinValue && (lFlags & (int)ReceiveValueFlags.rvfLocalTime) == 0) {
                time = DateTime.UtcNow;
            }
            ReceiveValue(new PinValue(pvarVal, dwValidaty, time), (ReceiveValueFlags)lFlags);
        }

        public virtual void Push(int lFlags) {
        }

        TMode IPinDataTransfer.TransferMode {
            get { return _transferMode; }
            set { _transferMode = value; }
        }

        int IPinDataTransfer.NotifyEvents {
            // Always reports 1, and the setter discards what it is given.
            get { return 1; } set { }
        }

        #endregion
        #region ILockInternal members
        void ILockInternal.LockObject() {
        }

        void ILockInternal.UnlockObject() {
        }

        void ILockInternal.ExtendedLock(int bLock, int bLockReceiving, int bLockSending) {
        }

        #endregion
        #region INetRTPin members

        PinValue INetRTPin.Value
        {
            get { return _value; }
            // Goes through ReceiveValue with no flags, so enable checks, conversion, archiving and
            // notification all apply.
            set { ReceiveValue(value, 0); }
        }

        DateTime INetRTPin.TimeStamp {
            get { return _value.Time; }
            // Replaces only the timestamp and sets the change flag; listeners are not notified.
            set {
                _value = new PinValue(_value.Value, _value.Quality, value);
                _dataChanged = true;
            }
        }
        
        public QuickEvent<INetRTPin, PinValue> ValueChangedEvent {
            get { return _valueChangedEvent; }
        }

        public Type ValueType {
            get { return _valueType; }
            // The value type group is recomputed on every set.
            set
            {
                _valueType = value;
                _valueTypeGroup = value.GetGroup();
            }
        }

        public ValueTypeGroup ValueTypeGroup
        {
            get { return _valueTypeGroup; }
        }

        public IArchiveItemHandle ArchiveHandle
        {
            // Uses the cached handle when SetArchive stored one, otherwise asks the data server on
            // each access; callers check that a data server is set before using it.
            get { return _archiveHandle != null ? _archiveHandle : _dataServer.GetItemHandle(_archiveId); }
        }
        #endregion

 

        public override string ToString()
        {
            return FullName;
        }
        #region Nested data structs ScanMethodData

        /// <summary>
        /// Pair of a scan handler and the pin index it was registered with; both fields are
        /// readonly.
        /// </summary>
        private class ScanMethodData {
            public readonly IScanMethod Handler;
            public readonly int Index;

            public ScanMethodData(IScanMethod handler, int index) {
                Handler = handler;
                Index = index;
            }
        }

        #endregion

        static int _nextNumber;

        [NonSerialized]
        int _number;

        /// <summary>
        /// Archive item id taken from hServer in SetArchive and returned by GetArchive.
        /// </summary>
        private int _archiveId;
        private object _pArchive;

#   region Уведомление слушателей
        
        /// <summary>
        /// Reads _value once so both events get the same snapshot; the QuickEvent fires first, then
        /// the COM PinDataChanged event with a copy of the value, the timestamp as FILETIME and the
        /// quality code.
        /// </summary>
        void Notify() {
            var val = _value;
            if (val == null) return;


            _valueChangedEvent.Fire(val);
            if (PinDataChanged != null) {
                object value = val.Value;
                PinDataChanged(ref value, SelbeLiaConversions.DateTimeUtcToFILETIME(val.Time), val.Quality.Code);
            }
        }

#   endregion
    }
}
