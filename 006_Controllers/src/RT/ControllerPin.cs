/*
 * Holds the runtime state of one controller pin, built from its GlobalPinDef configuration and the
 * owning ControllerProxyFB, and connects it to reading, writing and event handling. SetDataMode
 * and the ExternalReference members count subscriptions, temporary windows and once-only requests,
 * which together decide whether the pin is referenced. Priority can be permanent or can expire
 * after a set time. SetNativeValue takes values read from the driver, stores or archives them, and
 * turns changes in DOS item words and event pins into alarm events. WriteToController queues a
 * value, GetNativeValueToSend builds the outgoing NativeValue from it, and ClearValueToSend drops
 * it once the driver has set it.
 */
using FB;
using AlvaVio.Library;
using AlvaVio.OPC;
using SelbeLia.Archive.Data;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using System;
using Controllers.Configuration;
using Controllers.RT.Commands;
using CatID = SelbeLia.Common.CatID;

namespace Controllers.RT
{
    /// <summary>
    /// Ось контроллера
    /// </summary>
    public class ControllerPin : PinDef
    {
        /// <summary>
        /// Owning proxy, used for Insatance settings, Project services, Config lookups, GlobalGroup
        /// and the Manager queues; the parameterless constructor leaves it and GlobalPin
        /// unassigned.
        /// </summary>
        private readonly ControllerProxyFB _proxyFB;
        public readonly Controllers.Configuration.GlobalPinDef GlobalPin;

        /// <summary>
        ///  Разрешение оси контроллера на опрос.
        /// </summary>
        public bool AllowReadFromController = true;

        /// <summary>
        /// Pending outgoing value; while non-null it takes precedence over the current value in
        /// GetNativeValueToSend.
        /// </summary>
        public SelbeLia.Hlp.PinValue ValueToWrite;

        /// <summary>
        /// Consecutive OnPinError calls since the last value arrived; SetNativeValue resets it.
        /// </summary>
        private int _errorsCounter;
        private bool _sendToBlock;

        /// <summary>
        /// Static reference flag written by the ExternalReference setter; while it is true,
        /// SetDataMode subscribe requests change nothing.
        /// </summary>
        private bool _externalReference;

        /// <summary>
        /// End of a temporary reference window; DateTime.MinValue means no window is active.
        /// </summary>
        private DateTime _referenceEndTime = DateTime.MinValue;
        private int _countDynamicReferences;
        private bool _requiredOnce;
        public readonly bool UseArchiveInController;
        /// <summary>
        /// A negative value marks the deadband as not yet computed; the Deadband getter replaces it
        /// once.
        /// </summary>
        private double _deadband = -1;

        public ControllerPin()
        {
            
        }

        public ControllerPin(ControllerProxyFB proxyFB, int id, GlobalPinDef globalPin)
        {
            _proxyFB = proxyFB;
            ID = id;
            // Any PinTypes value other than Follower becomes a Leader pin.
            Type = globalPin.IdMS.PinType == PinTypes.Follower ? PinType.Follower : PinType.Leader;
            Name = globalPin.Name;
            ValueType = globalPin.ValueType;
            // The pin is always referenced when it is configured as an external reference, or when
            // it uses the archive but the instance does not archive. UseArchiveInController below
            // requires both flags.
            ExternalReference = globalPin.ExternalReference || (!proxyFB.Insatance.DoArchiving && globalPin.UseArchive);
            GlobalPin = globalPin;
            UseArchiveInController = GlobalPin.UseArchive && proxyFB.Insatance.DoArchiving;
            _isEventPin = GlobalPin.IsEventPin;
            _idMS = GlobalPin.IdMS;

            // Only pins of BIG items take the configured initial value as their default.
            if (globalPin.IdMS.ItemPinType == ItemPinType.BIG)
                DefaultValue = globalPin.InitialValue;

            if (GlobalPin.TreeObject != null)
            {
                // A true IsPinPriority property gives the pin a starting priority of 2 with no
                // expiry.
                if (GlobalPin.TreeObject.Properties.GetBoolProperty(CatID.FB, FBDesignBase.FBPropID.IsPinPriority, false, false))
                    _priority = 2;

                _treePin = GlobalPin.TreeObject as ITreePinHlp;
            }
        }

        private PinValue _lastArchiveValue;
        /// <summary>
        /// Lazily creates a PinValue with a null value, whose Time is the starting point for
        /// archive reading. It stays null, and is retried on the next get, when the tree object is
        /// not an ITreePinHlp, or when there is no DataServer and the pin does not archive.
        /// </summary>
        public PinValue LastArchiveValue
        {
            get
            {
                if (_lastArchiveValue == null)
                {
                    DataServer ds = _proxyFB.Project.GetService<DataServer>();
                    var treePin = GlobalPin.TreeObject as ITreePinHlp;
                    if (treePin != null)
                    {
                        if (ds != null || treePin.DoArchiving)
                        {
                            if (ds != null)
                            {
                                SelbeLia.Archive.Data.Cache.PinCache pc = ds.GetPinCache(treePin.ArchiveHandle);
                                if (!pc.Updatable) //Если в архив не было еще записей, то используем текущее время на ВС, иначе время драйвера и алоритма останавливаются при рестарте контроллера
                                {
                                    _lastArchiveValue = new PinValue(null, DateTime.UtcNow);
                                    return _lastArchiveValue;
                                }
                            }
                                // Reached when there is no DataServer but the pin archives, or
                                // when the cache is already Updatable.
                                _lastArchiveValue = new PinValue(null, treePin.RuntimeArchive.LastItemTime);
                        }
                    }
                }
                return _lastArchiveValue;
            }
            set
            {
                _lastArchiveValue = value;
            }
        }

        public bool SendToBlock
        {
            get
            {
                return _sendToBlock;
            }
            set
            {
                _sendToBlock = value;
            }
        }
        


        /// <summary>
        /// The getter reports the combined reference state, so reading it back after setting false
        /// can still return true because of dynamic, once-only or temporary references.
        /// </summary>
        public bool ExternalReference
        {
            get
            {
                return GetExternalReference(DateTime.MinValue);
            }
            set
            {
                _externalReference = value;
            }
        }
        /// <summary>
        /// Checks dynamic count, static flag, once-only flag, then the temporary window. Passing
        /// MinValue uses the current UTC time; for example, a 10 s temporary reference made at T
        /// stays true up to and including T+10 s.
        /// </summary>
        public bool GetExternalReference(DateTime now)
        {
            if (_countDynamicReferences > 0)
                return true;
            if (_externalReference)
                return true;
            if (_requiredOnce)
                return true;
            if (_referenceEndTime != DateTime.MinValue)
            {
                if (now == DateTime.MinValue) now = DateTime.UtcNow;
                if (now <= _referenceEndTime) return true;
            }
            return false;
        }

        public void SetRequiredDataMode()
        {
            SetDataMode(EPinDataMode.pdmRequired, false);
        }
        public void SetDataMode(EPinDataMode mode, bool controllerDebugMode)
        {
            // Temporary references made through this overload last 10 seconds.
            SetDataMode(mode, controllerDebugMode, TimeSpan.FromSeconds(10));
        }

        public void SetDataMode(EPinDataMode mode, bool controllerDebugMode, TimeSpan timeForTemporaryRef)
        {
            // The mode is a bit set. The set-priority, remove-priority and required-once bits each
            // return early, in that order, so any other bits sent with them are ignored.
            int m = (int)mode;
            bool subscribe = (m & (int)EPinDataMode.pdmRequired) != 0;
            bool inDebug = (m & (int)EPinDataMode.pdmDebug) != 0;
            bool temporary = (m & (int)EPinDataMode.pdmTemporary) != 0;
            bool required = (m & (int)EPinDataMode.pdmRequiredOnce) != 0;
            bool disablePriority = (m & (int)EPinDataMode.pdmRemovePriorityFromParametor) != 0;
            bool setDefaultPriority = (m & (int)EPinDataMode.pdmSetPriorityToParametor) != 0;
            if (setDefaultPriority)
            {
                Priority = _proxyFB.Insatance.DefaultPriorityOfVisualControl;
                return;
            }
            if (disablePriority)
            {
                Priority = 0;
                return;
            }
            if (required)
            {
                _requiredOnce = true;
                return;
            }
            // Serializes concurrent changes to the counter and the window end on this pin.
            lock (this)
            {
                // An unsubscribe never drops the count below zero. When the count reaches zero it
                // also cancels any temporary window; with two subscriptions, one unsubscribe
                // leaves the count at 1 and keeps the window.
                if (!subscribe)
                {
                    if (_countDynamicReferences > 0)
                        _countDynamicReferences--;
                    if (_countDynamicReferences == 0)
                        _referenceEndTime = DateTime.MinValue;
                    return;
                }
                // Debug-only requests count only while the controller is in debug mode.
                if (inDebug && !controllerDebugMode)
                    return;
                if (_externalReference)
                    return;
                // A temporary request replaces the window end and leaves the counter alone.
                if (temporary)
                {
                    _referenceEndTime = DateTime.UtcNow + timeForTemporaryRef;
                    return;
                }
                // A lasting subscription cancels any temporary window, because the counter now
                // keeps the pin referenced.
                _countDynamicReferences++;
                _referenceEndTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Вызывается при потере связи с драйвером из за неполучения данных от него.
        /// </summary>
        public void OnPinError()
        {
            // The first three consecutive errors do nothing; the fourth sets NotConnected quality
            // and restarts the count.
            _errorsCounter++;
            if (_errorsCounter > 3)
            {
                _errorsCounter = 0;
                SetQuality(OpcQuality.NotConnected);
            }
        }

        

        private readonly bool _isEventPin;
        /// <summary>
        /// Поток чтения.
        /// Вызывается для записи полученных значений из контроллера в система
        /// После попытки чтения из драйвера
        /// </summary>
        /// <param name="nativeValue"></param>
        /// <param name="flags"></param>
        /// <param name="driver"></param>
        public void SetNativeValue(NativeValue nativeValue, ReceiveValueFlags flags, ControllerDriver driver)
        {
            _errorsCounter = 0;
            // Values read from the archive are written only to the archive item, and only when
            // WriteArchiveToServer is set; they never go through SetValue. Live values go through
            // SetValue with related-value, empty-archive and epsilon-check flags added.
            if ((flags & ReceiveValueFlags.readedFromArchive) != 0 && TreePinHlp != null)
            {
                if (GlobalPin.WriteArchiveToServer)
                    TreePinHlp.DataArchiveItem.Write(nativeValue.ToPinValue());
            }
            else
                SetValue(nativeValue, ReceiveValueFlags.writeRelatedValues | ReceiveValueFlags.writeArchiveEmptyValue | ReceiveValueFlags.checkEps | flags);

            // Only a live read ends a once-only reference.
            if (_requiredOnce && ((flags & ReceiveValueFlags.readedFromArchive) == 0))
                _requiredOnce = false;

            // Module fault pins also pass each value to the driver's FaultManager.
            if (ModuleFaultPin)
                driver.FaultManager.SetEventState(this, nativeValue, flags);

            // For index 0 of a DOS item, when the instance does not archive, XOR of the old and
            // new words gives the changed bits. For example, old 0b0101 and new 0b0110 give
            // 0b0011, so bits 0 and 1 are reported with states false and true. A change also
            // copies the whole value to the Leader pin at index 0 of the same item.
            if (_idMS.ItemPinType == ItemPinType.DOS && _idMS.IndexInItem == 0 && !_proxyFB.Insatance.DoArchiving)
            {
               uint changesPls = (uint)(OldValue == null ? 0 : (int)OldValue) ^ (uint)(int)nativeValue.Value;
                OldValue = nativeValue.Value;
               if (changesPls != 0)
               {
                   GlobalPinDef pindef = _proxyFB.Config.FindPinForMSId(new PinIDInItem(_idMS.ItemID, 0, PinTypes.Leader, ItemPinType.DOS));
                   ControllerPin cPin = (ControllerPin)_proxyFB.GlobalGroup[_proxyFB.Config.GetPinIndex(pindef)];
                   cPin.SetValue(nativeValue);
               }
                int pos = 0;
                // Shifting right each pass ends the loop as soon as no changed bits remain above
                // pos.
                while (changesPls != 0)
                {
                    if ((changesPls % 2) != 0)
                    {
                        bool newBitValue = (((uint)(int)nativeValue.Value) & (1 << pos)) != 0;
                        _proxyFB.SetEventState(_idMS.ItemID, pos, newBitValue);
                    }
                    changesPls = changesPls >> 1;
                    pos++;
                }
                // Returning here skips the DOS and event-pin branches below.
                return;
            }
           
  
             // Other DOS indexes are handled only when the value was not read by a follower.
             // Indexes 1 and 3 map bits to events pos and pos+32; bit 5 at index 3 gives event 37.
             // A set bit is sent as EventOff and a cleared bit as EventOn. Index 2 passes the
             // whole word as one controller event, and higher indexes only store OldValue.
             if ((flags & ReceiveValueFlags.readedByFollower) == 0 && _idMS.ItemPinType == ItemPinType.DOS && _idMS.IndexInItem > 0)
            {
                uint oldValue = OldValue == null ? (uint)0 : (uint)(int)OldValue;
                uint changedValue = (uint)(int)nativeValue.Value;
                OldValue = nativeValue.Value;
                if (_idMS.IndexInItem == 1 || _idMS.IndexInItem == 3)
                {
                    int pos = 0;
                    uint changesNls = oldValue ^ changedValue;
                    while (changesNls != 0)
                    {
                        if ((changesNls % 2) != 0)
                        {
                            bool newBitValue = (((uint)changedValue) & (1 << pos)) != 0;
                            int eventNumber = (_idMS.IndexInItem == 1) ? pos : pos + 32;
                            _proxyFB.SetEventState(_idMS.ItemID, eventNumber, newBitValue ? SelbeLia.Common.Events.EventStatus.EventOff : SelbeLia.Common.Events.EventStatus.EventOn, nativeValue.Time);
                        }
                        changesNls = changesNls >> 1;
                        pos++;
                    }
                    return;
                }
                if (_idMS.IndexInItem == 2)
                {
                    _proxyFB.FireControllerEvent(_idMS.ItemID, changedValue, nativeValue.Time);
                    return;
                }
            }
            else if (_isEventPin)
            {
                // Event pins are handled unless the controller archives and the value came through
                // a follower read.
                if ((!UseArchiveInController) || ((flags & ReceiveValueFlags.readedByFollower) == 0))
                {
                    SelbeLiaLib.IFBEvents ev = (SelbeLiaLib.IFBEvents)GlobalPin.TreeObject.FBObject;
                    IEventFB ev_ = (IEventFB)ev;
                    string eventPattern = ev_.Pattern;
                    // Without a pattern, no alarm is raised and OldValue is not updated.
                    if (Utils.IsEmpty(eventPattern)) return;

                    bool oldValue = (OldValue != null) ? (bool)OldValue : false;
                    bool newValue = (bool)ConversionUtils.Convert(nativeValue.Value, typeof(bool));
                    OldValue = newValue;
                    // Only a change raises an alarm, at the value's own time; true is passed as 0
                    // and false as 1.
                    if (newValue != oldValue)
                    {
                        _proxyFB.Project.AlarmManager.OnFBEventTimed(ev.AlarmID, eventPattern, -1, (short)(newValue ? 0 : 1), 0u, nativeValue.Time, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Получить новые значения вместо ValueToWrite, перед отправкой драйверу
        /// </summary>
        /// <returns></returns>
        public Controllers.RT.Commands.NativeValue GetNativeValueToSend()
        {
            object value;
            OpcQuality quality;

            // A pending write is sent with its own value and quality.
            if (ValueToWrite != null)
            {
                value = ValueToWrite.Value;
                quality = (OpcQuality)ValueToWrite.OpcQuality;
            }
            else
            {
                value = GetValue();
                quality = GetQuality();
                // When the quality masked with 0xFC equals 0x20, the value is sent as null; for
                // example, quality 0x21 masks to 0x20.
                if (((int)quality & 0xFC) == 0x20 && value != null)
                    value = null;
            }

            // A non-null value is then corrected to its own runtime type using the instance
            // settings.
            NativeValue result = new NativeValue(value, quality, _proxyFB.Insatance.SizeParamValue);
            if (value != null)
                result.CorrectValue(value.GetType(), true, _proxyFB.Insatance);
            // A blocked write is marked through ValueBlocked in the flags.
            if (SendToBlock)
                result.Flags |= ValueFlags.ValueBlocked;
            return result;
        }

        /// <summary>
        /// Значение оси установлено драйвером и больше в драйвер записывать его не надо.
        /// </summary>
        public void ClearValueToSend()
        {
            // Drops the pending value and block request, so the next GetNativeValueToSend falls
            // back to the current value.
            if (ValueToWrite != null)
                ValueToWrite = null;

            if (SendToBlock) SendToBlock = false;
        }

        public override SelbeLia.Hlp.ITreePinHlp TreePinHlp
        {
            get
            {
                // Cast again on each access from GlobalPin's tree object; null when it is not an
                // ITreePinHlp.
                return GlobalPin.TreeObject as SelbeLia.Hlp.ITreePinHlp;
            }
        }

        /// <summary>
        /// Computed once. DataServer system settings are used first. Without a DataServer,
        /// ControlDeadband is used only when AS_DBBlocks is true (its default) and the value is a
        /// double. Exceptions are traced, and any missing or negative result becomes 0, which is
        /// then cached.
        /// </summary>
        public double Deadband
        {
            get
            {
                if (_deadband < 0)
                {
                    try
                    {
                        if (TreePinHlp != null)
                        {
                            DataServer ds = TreePinHlp.Project.GetService<DataServer>();
                            if (ds != null)
                            {
                                _deadband = ds.SystemSettings.GetPinParamType(TreePinHlp).Deadband;
                            }
                            else if (TreePinHlp.Properties.GetBoolProperty(CatID.Settings, SettingsID.AS_DBBlocks, true, false))
                            {
                                object undefinedValue = ((IPinScale) TreePinHlp.TreePin).ControlDeadband;
                                if (undefinedValue is double)
                                    _deadband = ((double)undefinedValue);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        AlvaVio.Library.TimedTrace.WriteException(false, e);
                    }

                    if (_deadband < 0)
                        _deadband = 0;
                }
              
                return _deadband;
            }
        }

        /// <summary>
        /// Expiry of a dynamic priority; DateTime.MinValue means the priority does not expire.
        /// </summary>
        private DateTime _priorityEndTime = DateTime.MinValue;
        private int _priority;

        public int Priority
        {
            get
            {
                // An expired dynamic priority is reset to 0 on read and stays 0 until set again.
                if (_priorityEndTime != DateTime.MinValue && DateTime.UtcNow > _priorityEndTime)
                    _priority = 0;
                return _priority;
            }
            set
            {               
                // The setter clears any expiry, so the priority lasts until changed. A positive
                // value registers the pin with the ReadingManager as a foreground pin.
                _priorityEndTime = DateTime.MinValue;
                _priority = value;
                if (_priority > 0)
                    _proxyFB.Manager.ReadingManager.AddForegroundPin(this);
            }
        }

        private SelbeLia.Hlp.PinIDInItem _idMS;
        public bool ModuleFaultPin { get { return GlobalPin.ModuleFaultPin; } }

        public void SetDynamicPriorityToParameter(TimeSpan timeForTemporyPriority, int priority)
        {
            // Unlike the Priority setter, this priority lapses after the given span and is then
            // read as 0.
            _priorityEndTime = DateTime.UtcNow + timeForTemporyPriority;
            _priority = priority;
            if (_priority > 0)
                _proxyFB.Manager.ReadingManager.AddForegroundPin(this);
        }

        public void SetDynamicPriorityToParameter(int priority)
        {
            // Dynamic priorities set through this overload last 2 seconds.
            SetDynamicPriorityToParameter(TimeSpan.FromSeconds(2), priority);
        }

        /// <summary>
        /// Закидывает данные в очередь драйвера на запись. При обработке считается результат и значение записывается в контроллер.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="blocked"></param>
        public void WriteToController(object value, bool blocked)
        {
            // The value is converted to ValueType when one is set. Reading is re-enabled and the
            // pin is queued for writing; GetNativeValueToSend later reads ValueToWrite, and
            // ClearValueToSend drops it.
            if (ValueType != null)
                ValueToWrite = new SelbeLia.Hlp.PinValue(ConversionUtils.Convert(value, ValueType));
            else
                ValueToWrite = new SelbeLia.Hlp.PinValue(value);
            SendToBlock = blocked;
            AllowReadFromController = true;
            _proxyFB.Manager.AddPinToWritingQueue(this);
        }

        public void WriteToController(SelbeLia.Hlp.PinValue value, bool blocked)
        {
            if (ValueType != null)
            {
                // Conversion keeps the caller's quality and time; without a ValueType, the given
                // PinValue object itself is stored.
                ValueToWrite = new SelbeLia.Hlp.PinValue(ConversionUtils.Convert(value.Value, ValueType), value.Quality, value.Time);
            }
            else ValueToWrite = value;
            SendToBlock = blocked;
            AllowReadFromController = true;
            _proxyFB.Manager.AddPinToWritingQueue(this);
        }
    }
}
