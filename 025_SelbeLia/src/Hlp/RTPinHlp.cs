/*
 * Wraps a runtime pin object behind one helper that reads and writes its value, quality,
 * timestamp, limits and metadata. The pin is either a .Net pin implementing INetRTPin or a
 * COM-side IPinInternal, and the .Net path is taken whenever _netRTPin is set. Values on the COM
 * path are adjusted for time: DateTime payloads are treated as local time, and timestamps move as
 * FILETIME converted to and from UTC. Connect and Disconnect link pins through whichever side
 * implements IPoutConnect. ConnectToTreePin either links to a pin on this computer directly or,
 * for another computer, registers a foreign source with the scan manager and follows the computer
 * proxy's Connect and Disconnect events. Change notifications reach subscribers through the nested
 * PinDataChangedQuickEvent, and Dispose does its teardown only while _sourceID is nonzero, which
 * the remote branch of ConnectToTreePin sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Interop;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using SelbeLia.Common;
using Newtonsoft.Json;
using SelbeLia.RT;
using IPinInternal = SelbeLia.Interfaces.IPinInternal;
using IPinDataTransfer = SelbeLia.Interfaces.IPinDataTransfer;
using IPinDataInfo = SelbeLia.Interfaces.IPinDataInfo;
using TARGET_PIN_ID = SelbeLia.Interfaces.TARGET_PIN_ID;
using TARGET_PIN_ID_STATE = SelbeLia.Interfaces.TARGET_PIN_ID_STATE;
using ReceiveValueFlags = SelbeLia.Interfaces.ReceiveValueFlags;
using IScanMethod = SelbeLia.Interfaces.IScanMethod;


namespace SelbeLia.Hlp
{

    public partial class RTPinHlp : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds both kinds of change subscribers. It is created in the constructor before any
        /// handler can attach, and Dispose disposes it only in the remote-source case.
        /// </summary>
        public PinDataChangedQuickEvent PinValueChangedQuickHandler;

        /// <summary>
        /// Standard .Net-style subscription whose handlers go to the internal delegate list of
        /// PinValueChangedQuickHandler rather than to a field here. The first handler added
        /// triggers the underlying pin subscription, and removing the last one drops it.
        /// </summary>
        public event PinValueChangedHandler PinValueChanged
        {
            add { PinValueChangedQuickHandler.Add(value); }
            remove { PinValueChangedQuickHandler.Remove(value); }
        }

        /// <summary>
        /// Удалённый COM-параметр или прокси
        /// </summary>
        private ITreeObjectHlp _hostPin;

        /// <summary>
        /// Zero selects the plain TARGET_PIN_ID path in CompProxyOnConnect and
        /// CompProxyOnDisconnect, and any other value selects the TARGET_PIN_ID_STATE path with
        /// this value as StateID. Only the remote branch of ConnectToTreePin assigns it.
        /// </summary>
        private long _objectStateId;
        /// <summary>
        /// Ссылка на параметр
        /// </summary>
        private IPinInternal _pin;

        /// <summary>
        /// Ссылка на .Net параметр (или null)
        /// </summary>
        private INetRTPin _netRTPin;

        /// <summary>
        /// ID, выделенный для прослушки удаленного параметра. (0 - если соединение не было разорвано)
        /// </summary>
        private int _sourceID;

        /// <summary>
        /// ID удаленного параметра, с которым был соединен локальный. (Потом разорвём)
        /// </summary>
        private int? _connectedRemotePinId;

        /// <summary>
        /// Ссылка на параметр, который создали, чтобы соединиться с удалённым параметром.
        /// </summary>
        private RTPinHlp _connectedComPin;

        /// <summary>
        /// When true, FullDispose returns without doing anything; calling Dispose directly is not
        /// affected.
        /// </summary>
        public bool BlockDispose;

        /// <summary>
        /// Создать RT параметр из COM-параметра или .Net параметра
        /// </summary>
        public RTPinHlp(object pin)
            : this(pin, null, false)
        {
        }

        /// <summary>
        /// The cast to IPinInternal throws InvalidCastException for any other object type.
        /// ConnectionsRemoved is hooked only for .Net pins created with autoDispose, so COM pins
        /// never dispose themselves this way.
        /// </summary>
        public RTPinHlp(object pin, ITreeObjectHlp hostPin, bool autoDispose = false)
        {
            _hostPin = hostPin; //Хост может быть NULL
            _pin = (IPinInternal)pin;
            _netRTPin = pin as INetRTPin;

            // Must be created after _pin is assigned, because the event object's constructor reads
            // source._pin to choose between the .Net and the COM notification source.
            PinValueChangedQuickHandler = new PinDataChangedQuickEvent(this);

            if (autoDispose && _netRTPin != null)
            {
                _netRTPin.ConnectionsRemoved += RtPinOnConnectionsRemoved;
            }
        }

        #region Свойства

        public IPinInternal Pin
        {
            get { return _pin; }
        }

        /// <summary>
        /// Item (элемент дерева), которому принадлежит параметр
        /// </summary>
        public ITreeObjectHlp HostPin
        {
            get { return _hostPin; } 
        }

        /// <summary>
        /// These accessors cast without checking and throw InvalidCastException when the wrapped
        /// pin lacks the interface; AlarmID and ObjectStateId test for IPoutControl before using
        /// it.
        /// </summary>
        public IPinDataTransfer IPinDataTransfer
        {
            get { return (IPinDataTransfer)_pin; }
        }

        public IPinDataInfo IPinDataInfo
        {
            get { return (IPinDataInfo)_pin; }
        }

        public IPoutControl IPoutControl
        {
            get { return (IPoutControl)_pin; }
        }

        public IPin IPin
        {
            get { return (IPin)_pin; }
        }

        /// <summary>
        /// Тип параметра, числом.
        /// </summary>
        public ushort ValueTypeCode
        {
            // The pin's ValueType is narrowed to 16 bits, and for COM pins the ValueType property
            // feeds this code to COM.GetTypeFromVarType.
            get { return (ushort)((IPin)_pin).ValueType; }
        }

        /// <summary>
        /// ID аварии, для задного плана
        /// </summary>
        public uint AlarmID
        {
            get
            {
                // Pins without IPoutControl report 0 instead of throwing.
                return (_pin is IPoutControl) ? ((IPoutControl)_pin).AlarmID : 0;
            }
        }

        /// <summary>
        /// Параметр заблокирован для обработки. Для разблокирования вызывается Enable(1)
        /// </summary>
        public bool RTBlocked
        {
            set
            {
                ((IPinDataInfo)Pin).Enable(value ? 0 : 1);
                NotifyPropertyChanged("RTBlocked");
            }
            get
            {
                return ((IPinDataInfo)Pin).IsEnable() != 0;
            }
        }

        /// <summary>
        /// Значение + Качество + Время 
        /// </summary>
        public PinValue Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Write-only property that is ignored for pins without IPoutControl; the long is narrowed
        /// to int before it reaches the pin.
        /// </summary>
        public long ObjectStateId
        {
            set
            {
                if (_pin is IPoutControl)
                {
                    ((IPoutControl)_pin).ObjectStateId = ((int)value);
                }
            }
        }

        /// <summary>
        /// Соединение с параметром допустимо
        /// </summary>
        public bool IsConnectionValid
        {
            get
            {
                if (_hostPin != null)
                {
                    _ = _hostPin.IsCurrentComputerItem;
                }
                return true;
            }
        }

        /// <summary>
        /// Параметр разрешен к обработке (нет блокировки на параметр)
        /// </summary>
        public bool NotifyEvents
        {
            get
            {
                // A wrapper whose pin was cleared by Dispose or FullDispose reports false here and
                // ignores writes, where most other members would throw. The pin stores the flag as
                // an int, 1 or 0.
                if (_pin != null)
                {
                    return ((IPinDataTransfer)Pin).NotifyEvents != 0;
                }
                return false;
            }

            set
            {
                if (_pin != null)
                {
                    ((IPinDataTransfer)_pin).NotifyEvents = value ? 1 : 0;
                }
            }
        }
        
        /// <summary>
        /// Код качества
        /// </summary>
        public PinQuality Quality
        {
            get
            {
                // .Net pins report the quality of their current PinValue, while COM pins expose
                // Validity, which is converted by cast. The setter goes through
                // IPinInternal.SetValidity for both kinds.
                if (_netRTPin != null)
                {
                    return new PinQuality(_netRTPin.Value.Quality.Code);
                }
                else
                {
                    return (PinQuality)((IPin)Pin).Validity;
                }
            }

            set 
            {
                _pin.SetValidity(value.Code);
            }
        }

        /// <summary>
        /// Временная метка
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                // Same split as Quality: .Net pins answer from their PinValue and COM pins from
                // IPin.TimeStamp.
                if (_netRTPin != null)
                {
                    return _netRTPin.Value.Time;
                }
                return ((IPin)Pin).TimeStamp;
            }

            set 
            { 
                // .Net pins take the DateTime directly; only COM pins receive a FILETIME.
                if (_netRTPin != null)
                {
                    _netRTPin.TimeStamp = value;
                    return;
                }
                //Избежания лишнего преобразования
                _FILETIME ft = new _FILETIME();
                // ToFileTime yields a 64-bit UTC file time that is split into two 32-bit halves,
                // and it is called once per half. For example, 0x0000000100000002 gives
                // dwLowDateTime 2 and dwHighDateTime 1.
                ft.dwLowDateTime = (uint)value.ToFileTime();
                ft.dwHighDateTime = (uint)(value.ToFileTime() >> 32);
                Pin.SetTimeStamp(ft);
            }
        }

        /// <summary>
        /// Родительский компонент
        /// </summary>
        public object Host
        {
            get 
            {
                return IPin.Host;
            }

            set 
            {
                _pin.SetHost(value); 
            }
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name 
        {
            get 
            {
                return IPin.Name;
            }

            set
            {
                _pin.SetName(value);
            }
        }

        /// <summary>
        /// ID - уникальный номер в пределах родительского компонента
        /// </summary>
        public int ID
        {
            get
            {
                return IPin.Id;
            }

            set
            {
                _pin.SetID(value);
            }
        }

        /// <summary>
        /// Тип параметра (Microsoft)
        /// </summary>
        public Type ValueType
        {
            get
            {
                if (_netRTPin != null)
                {
                    return _netRTPin.ValueType;
                }

                // COM pins map their numeric variant type code to a .Net Type. The setter maps the
                // other way through COM.GetVarTypeFromTypeWithNull.
                return COM.GetTypeFromVarType(ValueTypeCode);
            }

            set
            {
                if (_netRTPin != null)
                {
                    _netRTPin.ValueType = value;
                }
                else
                {
                    _pin.SetValueType((int)COM.GetVarTypeFromTypeWithNull(value));
                }
            }
        }
        
        /// <summary>
        /// Присвоить или получить объектное значение значение параметра, без применения шкалирования (для этого нужен IPinDataTransfer на параметре ctSource или ctTarget).
        /// </summary>
        public object ObjectValue
        {
            get
            {
                if (_netRTPin != null)
                {
                    return _netRTPin.Value.Value;
                }

                return IPin.Value;
            }

            set
            {
                object v = value; // Объектное значение, без битых присвоений
                // SetValue takes its argument by ref, so the value is first put into a local;
                // whatever the pin writes back into v is not seen by the caller.
                _pin.SetValue(ref v);
            }
        }

        /// <summary>
        /// Мин. аварийная (объект - действительный), тип - _PIN или объект 
        /// </summary>
       public object MinError
        {
            get
            {
                // The six limit properties pass through ConvertFromPoutControlObject and
                // ConvertToPoutControlObject, so a limit may be a plain value or another pin. The
                // getter wraps a pin in a new RTPinHlp on every read, and the setter unwraps an
                // RTPinHlp back to its IPinInternal.
                return ConvertFromPoutControlObject(IPoutControl.MinError);
            }

            set
            {
                IPoutControl.MinError = ConvertToPoutControlObject(value);
            }
        }

        /// <summary>
        /// Макс. аварийная (объект - действительный), тип - _PIN или объект 
        /// </summary>
        public object MaxError
        {
            get
            {
                return ConvertFromPoutControlObject(IPoutControl.MaxError);
            }

            set
            {
                IPoutControl.MaxError = ConvertToPoutControlObject(value);
            }
        }

       /// <summary>
       /// Мин. предупредительная (объект - действительный), тип - _PIN или объект 
       /// </summary>
        public object MinWarning
        {
            get
            {
                return ConvertFromPoutControlObject(IPoutControl.MinWarning);
            }

            set
            {
                IPoutControl.MinWarning = ConvertToPoutControlObject(value);
            }
        }

        /// <summary>
        /// Макс. предупредительная (объект - действительный), тип - _PIN или объект 
        /// </summary>
        public object MaxWarning
        {
            get
            {
                return ConvertFromPoutControlObject(IPoutControl.MaxWarning);
            }

            set
            {
                IPoutControl.MaxWarning = ConvertToPoutControlObject(value);
            }
        }

        /// <summary>
        /// Максимально возможная скорость изменения (объект - действительный), тип - _PIN или объект 
        /// </summary>
        public object MaxSpeed
        {
            get
            {
                return ConvertFromPoutControlObject(IPoutControl.MaxSpeed);
            }

            set
            {
                IPoutControl.MaxSpeed = ConvertToPoutControlObject(value);
            }
        }

        /// <summary>
        /// Зона нечувствительности (объект - действительный), тип - _PIN или объект
        /// </summary>
        public object ControlDeadband
        {
            get
            {
                return ConvertFromPoutControlObject(IPoutControl.Deadband);
            }

            set
            {
                IPoutControl.Deadband = ConvertToPoutControlObject(value);
            }
        }

        /// <summary>
        /// Нетовый параметр или null для COM
        /// </summary>
        public INetRTPin NetRTPin
        {
            get { return _netRTPin; }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Получить PinValue с качеством и временем.
        /// </summary>
        public PinValue GetValue()
        {
            // Для .Net параметров работаем напрямую, без конвертирования дат
            if (_netRTPin != null)
            {
                // The .Net pin's PinValue is returned as is, with no Kind fix-up of DateTime
                // payloads and no timestamp conversion.
                return _netRTPin.Value;
            }
            else
            {
                // COM pins hand back the value, the FILETIME and the quality together in a single
                // get_Data call through the SelbeLiaLib interface.
                object value;
                _FILETIME timeStamp;
                uint quality;
                ((SelbeLiaLib.IPinInternal) Pin).get_Data(out value, out timeStamp, out quality);

                // Дата из COM приходит без признака локального времени
                if (value is DateTime)
                {
                    DateTime loc = (DateTime)value;
                    // The Ticks are kept and only the Kind is relabeled to Local, whatever Kind
                    // came in, so the clock is not shifted. The timestamp is converted separately,
                    // from FILETIME, as UTC.
                    value= new DateTime(loc.Ticks, DateTimeKind.Local);
                } 
                return new PinValue(value, quality, SelbeLiaConversions.FILETIMEToDateTimeUtc(timeStamp));
            }
        }
        
        /// <summary>
        /// Установить PinValue с качеством и временем.
        /// </summary>
        public void SetValue(PinValue value)
        {
            SetValue(value, ReceiveValueFlags.None);
        }

        public void SetValue(PinValue value, ReceiveValueFlags flags)
        {
            if (_netRTPin != null)
            {
                // .Net pins receive the PinValue and the flags unchanged and handle any conversion
                // themselves.
                _netRTPin.ReceiveValue(value, flags);
            }
            else
            {
                object objectValue = value.Value;
                if ((objectValue is System.DateTime) && ((DateTime)objectValue).Kind == DateTimeKind.Utc)
                {
                    // Only Utc values are shifted; Local and Unspecified values go to the COM pin
                    // unchanged. For example, 10:00 Utc on a machine at UTC+3 is written as 13:00
                    // Local.
                    objectValue = ((DateTime)objectValue).ToLocalTime(); // В COM-параметры кладём только локальное время
                }

                // The PinValue timestamp goes the opposite way, as a UTC FILETIME, which matches
                // the FILETIMEToDateTimeUtc conversion in GetValue.
                var time = SelbeLiaConversions.DateTimeUtcToFILETIME(value.Time);

                ((IPinDataTransfer)Pin).Receive(ref objectValue, time, (uint)value.Quality, (int) flags);
            }

            // Raised for both kinds of pin, but only as PropertyChanged for Value. PinValueChanged
            // subscribers are fed separately through PinDataChangedQuickEvent.
            FireValueChanged();
        }

        /// <summary>
        /// Объектное значение, принудительное приведение к типу
        /// </summary>
        public T GetObjectValue<T>()
        {
            // Reads ObjectValue, so no scaling is applied before the conversion to T.
            return ConversionUtils.Convert<T>(ObjectValue);
        }

        /// <summary>
        /// Соединить с удаленным параметром (один параметр соединить в режиме ctSource)
        /// </summary>
        public void Connect(RTPinHlp pin)
        {
            // The side that implements IPoutConnect does the connecting. When both sides do, this
            // pin is used, and when neither does, an ArgumentException is thrown.
            if (Pin is IPoutConnect)
            {
                ((IPoutConnect)Pin).Connect(pin.Pin);
            }
            else if (pin.Pin is IPoutConnect)
            {
                ((IPoutConnect)pin.Pin).Connect(Pin);
            }
            else
            {
                throw new ArgumentException("Нельзя соединить параметры одного типа");
            }
        }

        /// <summary>
        /// Соединить
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="pinType">Параметр, с которым соединяемся (Adressed или Source)</param>
        public void Connect(RTPinHlp pin, PinTypes pinType)
        {
            // With PT_PIN (the addressed side) this pin connects the other one; with any other value the other pin
            // connects this one. Nothing is checked first, so the cast throws if the connecting
            // side lacks IPoutConnect.
            if (pinType == PinTypes.PT_PIN)
            {
                ((IPoutConnect)Pin).Connect(pin.Pin);
            }
            else
            {
                ((IPoutConnect)pin.Pin).Connect(Pin);
            }
        }

        /// <summary>
        /// Сбросить флаг безусловного обновления (сразу после хотя бы одного обновления).
        /// </summary>
        public void ClearChangedFlag()
        {
            Pin.ClearChangedFlag();
        }


        /// <summary>
        /// This cast throws when the pin lacks IPinScan; scanMethod and i reach the pin unchanged.
        /// </summary>
        public void AddScan(IScanMethod scanMethod, int i)
        {
            ((IPinScan)Pin).AddScan(scanMethod, i);
        }

        /// <summary>
        /// Присвоить в цикле обработки
        /// </summary>
        public void AssignValueByTask(PinValue value)
        {
            // Requires a host, so a wrapper built without one throws NullReferenceException here.
            CycleHlp cycle = _hostPin.RTCycle;
            string pinName;
            // The task name depends on where the host sits. Under a library item, user function
            // blocks and applications use a fixed result name and every other object uses the
            // fixed name Pin. Elsewhere the host's relative name is used, masked to object or
            // function block.
            if (_hostPin.GetParent(EParentType.ptTreeItem).ObjectType == EObjectType.OT_LIBRARY)
            {
                // Проверка Shortcut и пользовательской функции
                if (_hostPin.ObjectType == EObjectType.OT_USRFB || _hostPin.ObjectType == EObjectType.OT_APP)
                {
                    pinName = "Результат";
                }
                else
                {
                    pinName = "Pin";
                }
            }
            else
            {
                pinName = _hostPin.GetRelativeName(TreeItemMask.ObjectOrFuncBlock);
            }
            // The task is queued in the host's own cycle at the host's IndexInCycle position.
            cycle.AddTask(cycle.CreateTask(pinName, value), _hostPin.IndexInCycle);
        }

        /// <summary>
        /// Получить форматированное значение
        /// </summary>
        public string GetFormattedValue()
        {
            string str = string.Empty;
            try
            {
                ITreePinHlp pin = _hostPin as ITreePinHlp;
                // Only tree-pin hosts have their data mode switched to pdmRequired; for any other
                // host, null is passed as the formatting context.
                pin?.SetPinDataMode(EPinDataMode.pdmRequired);

                // Any failure, including one from a null or cleared pin, is swallowed, and the
                // empty string is returned.
                str = GetValue().GetFormattedValue(pin);
            }
            catch
            {
                // в случае чего просто возвращаем пустую строку
            }
            return str;
        }

        /// <summary>
        /// Разорвать соединение
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // The order of the type tests matters. A pin with IPinConnect is treated as a
                // single input, one with IMultiPinConnect as a multi-input, and only otherwise as
                // an output.
                IPinInternal pin = Pin;

                if (pin != null)
                {
                    if (pin is IPinConnect)
                    {
                        IPinConnect pinConnect = (IPinConnect)pin;
                        // A single input is disconnected by asking the output it is connected to,
                        // because the IPoutConnect side holds the link.
                        if (pinConnect.IsConnected != 0)
                        {
                            ((IPoutConnect)pinConnect.Connection).Disconnect(pinConnect);
                        }
                    }
                    else if (pin is IMultiPinConnect)
                    {
                        IMultiPinConnect multiPin = (IMultiPinConnect)pin;
                        // Connection 0 is removed repeatedly, so the loop depends on each
                        // Disconnect lowering ConnectionCount; otherwise it never ends.
                        while (multiPin.ConnectionCount > 0)
                        {
                            ((IPoutConnect)multiPin.get_Connection(0)).Disconnect(multiPin);
                        }
                    }
                    else if (pin is IPoutConnect)
                    {
                        IPoutConnect pinOut = (IPoutConnect)pin;
                        while (pinOut.ConnectionCount > 0)
                        {
                            pinOut.Disconnect(pinOut.get_Connection(0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged without being rethrown, so callers cannot tell a partial
                // disconnect from a full one.
                TimedTrace.WriteException(false, e);
            }
        }

        /// <summary>
        /// Получить форматированное значение как строку для отчёта.
        /// Только на момент вызова метода, поэтому может не учитывать первоначальное качество
        /// </summary>
        public string GetFormattedValueForReport()
        {
            // Unlike GetFormattedValue, this casts without a check and lets exceptions escape, so
            // a null host or a host that is not an ITreePinHlp throws.
            ITreePinHlp pin = (ITreePinHlp)_hostPin;
            pin.SetPinDataMode(EPinDataMode.pdmRequired);

            PinValue pinValue = GetValue();

            if (pinValue.GoodQuality)
            {
                object value = pinValue.Value;
                if (value is DateTime)
                {
                    DateTime dt = (DateTime)value;
                    // A good-quality date is reported as the number from ToOADatePrecise, turned
                    // into text with the current culture, rather than as a date string.
                    return dt.ToOADatePrecise().ToString();
                }
                else
                {
                    // Other good values are formatted through a scale helper built from the
                    // project's scale object, the quality code and the host.
                    IPinScaleHlp scale = new IPinScaleHlp(pin.Project.ScaleObject, pinValue.Quality.Code, pin);

                    return scale.FormatValueForReport(pinValue.Value);
                }
            }
            else
            {
                // Any value whose quality is not good is reported as this fixed marker, whatever
                // its content.
                return "???";
            }
        }

        /// <summary>
        /// Удалить все соединения с параметром (в том числе уведомления и входные параметры), в реж. PT_ADRESSED также меняется хост и поиск.
        /// </summary>
        public void RemoveConnections()
        {
            // Unlike Disconnect, this catches no exceptions, and it throws if _pin was cleared.
            _pin.RemoveConnections();
        }
        
        /// <summary>
        /// Регистрация менеджера аварий
        /// </summary>
        public void SetAlarmManager(object manager, uint alarmID )
        {
            // Casts to IPoutControl, so it throws for pins without that interface.
            IPoutControl.SetAlarmManager(manager, alarmID);
        }

        #endregion
        
        /// <summary>
        /// Конвертировать в значение, которое примет параметр (RTPinHlp - net, object - com)
        /// </summary>
        private static object ConvertToPoutControlObject(object value)
        {
            RTPinHlp pinHlp = value as RTPinHlp;

            if (pinHlp != null)
            {
                // An RTPinHlp is unwrapped to its IPinInternal so the pin can take another pin as
                // a limit; every other value, including null, passes through unchanged.
                return pinHlp.Pin;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Конвертировать из значения, которое получили из параметра
        /// </summary>
        private static object ConvertFromPoutControlObject(object value)
        {
            if (value is IPinInternal)
            {
                // Each call builds a fresh wrapper with no host and with autoDispose off, so that
                // wrapper never hooks ConnectionsRemoved.
                return new RTPinHlp(value);
            }
            else
            {
                return value;
            }
        }

        public static RTPinHlp CreateNew(PinType pinType, bool multiPinMode, ITreeObjectHlp hostPin, bool autoDispose = false)
        {
            // The host is passed on only when it is an ITreePinHlp, and null is passed otherwise.
            // The new pin is then wrapped with the same host and the same autoDispose choice.
            var pin = SelbeLia.RT.PinImpl.PinInternalBase.CreateNew(pinType, multiPinMode, hostPin as ITreePinHlp);
            return new RTPinHlp(pin, hostPin, autoDispose);
        }

        /// <summary>
        ///  Соединения с параметром (особенность .Net параметра)
        /// </summary>
        private void RtPinOnConnectionsRemoved()
        {
            // Unhooking first keeps a later ConnectionsRemoved from reaching a disposed wrapper.
            // The Dispose that follows tears down anything only when a remote source was set up.
            _netRTPin.ConnectionsRemoved -= RtPinOnConnectionsRemoved;
            Dispose();
        }

        public void ConnectToTreePin(ITreePinHlp treePin, bool callSendPinSpace, long objectStateId)
        {

            // Pins on this computer are linked directly, using the state-specific RT pin when
            // objectStateId is positive. Nothing is registered with the scan manager on this path,
            // so _sourceID keeps its previous value.
            if (treePin.IsCurrentComputerItem)
            {
                RTPinHlp fromPin = objectStateId > 0 ? treePin.GetRTPin(objectStateId) : treePin.GetRTPin();
                Connect(fromPin);
            }
            else
            {
                // From here on the wrapper's host is the remote tree pin, which CompProxyOnConnect
                // and CompProxyOnDisconnect use for the item ID, the project and the computer
                // index.
                _hostPin = treePin;
                _objectStateId = objectStateId;

                // A nonzero _sourceID marks this wrapper as a remote listener, and it is the only
                // condition Dispose tests.
                _sourceID = _hostPin.Project.ScanManager.NewID();
                _connectedRemotePinId = null;

                RTComputerHlp computerProxy = RTManager.Instance.ScanManager.GetComputerProxy((ComputerHlp)_hostPin.HostTreeItem.HostComputer);

                // Dispose removes these handlers again, and removes ChangeState only under the
                // same UseReserv condition, so the two places must stay in step.
                computerProxy.Disconnect += CompProxyOnDisconnect;
                computerProxy.Connect += OnCompProxyOnConnect;

                if (computerProxy.CompItem.UseReserv)
                {
                    computerProxy.ChangeState += RtComputerOnChangeState;
                }

                // The first connect runs right away with the caller's callSendPinSpace. Later
                // reconnects arrive through OnCompProxyOnConnect, which always passes false.
                CompProxyOnConnect(computerProxy, true, callSendPinSpace);
            }
        }

        private void RtComputerOnChangeState(RTComputerHlp proxy, bool? arg2)
        {
        }

        private void OnCompProxyOnConnect(RTComputerHlp proxy, bool thisSide)
        {
            CompProxyOnConnect(proxy, thisSide, false);
        }

        private void CompProxyOnConnect(RTComputerHlp proxy, bool thisSide, bool callSendPinSpace)
        {
            try
            {
                RTPinHlp[] idleProxy;
                Pair<int, PinValue>[] pinDevs;

                // A zero state selects the plain target id; otherwise the state-aware call carries
                // _objectStateId as StateID with the PointValue item pin type. Both variants
                // target output index 0 of the host item and register the single _sourceID, with
                // -1 as the first argument.
                if (_objectStateId == 0)
                {
                    TARGET_PIN_ID pinId = new TARGET_PIN_ID
                    {
                        lItemID = _hostPin.ID,
                        lIndexInItem = 0,
                        pt = PinTypes.PT_POUT
                    };

                    pinDevs = _hostPin.Project.ScanManager.ConnectForeignSourcesToCycle(-1,
                        new int[] { _sourceID }, new[] { pinId },
                        _hostPin.HostTreeItem.CompIndex, out idleProxy);
                }
                else
                {
                    TARGET_PIN_ID_STATE pinId = new TARGET_PIN_ID_STATE
                    {
                        lItemID = _hostPin.ID,
                        lIndexInItem = 0,
                        pt = PinTypes.PT_POUT,
                        ItemPinType = EItemPinType.PointValue,
                        StateID = _objectStateId
                    };

                    pinDevs = _hostPin.Project.ScanManager.ConnectForeignSourcesToCycleState(-1,
                        new int[] { _sourceID }, new[] { pinId },
                        _hostPin.HostTreeItem.CompIndex, out idleProxy);
                }
                // One source and one target are registered, so only element 0 of idleProxy and
                // pinDevs is read. A null proxy leaves the local pin unconnected and
                // _connectedRemotePinId unchanged.
                _connectedComPin = idleProxy[0];
                
                if (_connectedComPin != null)
                {
                    // Recording the remote ID is what enables CompProxyOnDisconnect later, since
                    // that method does nothing while the ID is null.
                    _connectedRemotePinId = pinDevs[0].First; //Первая координата - ID

                    Connect(_connectedComPin);
                    // The value returned with the registration is pushed into the local pin
                    // through SetValue, which also raises PropertyChanged for Value.
                    SetValue(pinDevs[0].Second);

                    if (callSendPinSpace)
                    {
                        _hostPin.Project.ScanManager.ExecuteCommand(EScanManagerCommand.smcCallSendPinSpaceIfNeed);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors, including a result array with no elements, are logged and leave the
                // wrapper unconnected.
                TimedTrace.WriteException(false, e);
            }
        }

        private void CompProxyOnDisconnect(RTComputerHlp proxy, bool thisSide)
        {
            // Acts only after CompProxyOnConnect has stored a remote ID, so a repeated call does
            // nothing. An example is the call from Dispose after the proxy has already
            // disconnected.
            if (_connectedRemotePinId != null)
            {
                try
                {
                    // Local links are cut first, and then the foreign source is unregistered with
                    // the scan manager.
                    Disconnect();
                    if (_objectStateId == 0)
                    {
                        // In the plain case the remote ID travels as lIndexInItem of the target.
                        // The state case keeps index 0 and passes the remote ID in the localIds
                        // array instead.
                        TARGET_PIN_ID pinId = new TARGET_PIN_ID
                        {
                            lItemID = _hostPin.ID,
                            lIndexInItem = _connectedRemotePinId.Value,
                            pt = PinTypes.PT_POUT
                        };

                        _hostPin.Project.ScanManager.DisconnectForeignSources(-1, new int[] { _sourceID }, new[] { pinId },
                          _hostPin.HostTreeItem.CompIndex, null);
                    }
                    else
                    {
                        int[] localIds = new[] { _connectedRemotePinId.Value };

                        TARGET_PIN_ID_STATE pinId = new TARGET_PIN_ID_STATE
                        {
                            lItemID = _hostPin.ID,
                            lIndexInItem = 0,
                            pt = PinTypes.PT_POUT,
                            ItemPinType = EItemPinType.PointValue,
                            StateID = _objectStateId
                        };

                        _hostPin.Project.ScanManager.DisconnectForeignSourcesState(-1, new int[] { _sourceID }, new[] { pinId },
                          _hostPin.HostTreeItem.CompIndex, localIds);
                    }

                    if (_connectedComPin != null)
                    {
                        // The field is cleared before FullDispose runs, so a nested call cannot
                        // release the same proxy pin a second time.
                        RTPinHlp c = _connectedComPin;
                        _connectedComPin = null;
                        c.FullDispose();
                    }
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                }

                // Cleared even after a logged failure, so the teardown is not retried on the next
                // disconnect.
                _connectedRemotePinId = null;
            }

        }

        /// <summary>
        /// Raised only as PropertyChanged and does not reach PinValueChanged subscribers.
        /// </summary>
        public void FireValueChanged()
        {
            NotifyPropertyChanged("Value");
        }

        public void FullDispose()
        {
            // Dispose runs first while the references are still set, because it needs _hostPin to
            // find the computer proxy; the references are dropped only afterwards.
            if (BlockDispose) return;
            Dispose();
            _netRTPin = null;
            _pin = null;
            _hostPin = null;
        } 

        /// <summary>
        /// Удаление соединённого параметра
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Wrappers that never went through the remote branch of ConnectToTreePin skip all
                // of this, including disposing PinValueChangedQuickHandler.
                if (_sourceID != 0)
                {
                    PinValueChangedQuickHandler.Dispose();

                    // Uses the same proxy lookup as ConnectToTreePin, so the handlers removed here
                    // are the ones added there.
                    RTComputerHlp computerProxy = RTManager.Instance.ScanManager.GetComputerProxy((ComputerHlp)_hostPin.HostTreeItem.HostComputer);

                    computerProxy.Disconnect -= CompProxyOnDisconnect;
                    computerProxy.Connect -= OnCompProxyOnConnect;

                    if (computerProxy.CompItem.UseReserv)
                    {
                        computerProxy.ChangeState -= RtComputerOnChangeState;
                    }

                    // Отключим, если не отключились
                    CompProxyOnDisconnect(computerProxy, true);

                    // These resets come after the teardown call because CompProxyOnDisconnect
                    // needs _hostPin and _sourceID. Zeroing _sourceID makes a second Dispose do
                    // nothing, and clearing _pin leaves most members unusable afterwards.
                    _sourceID = 0;
                    _netRTPin = null;
                    _pin = null;
                }
            }
            catch (Exception e)
            {
                // Failures are logged together with the host and are not rethrown. If one happens
                // before the resets, _sourceID stays set and a later Dispose tries again.
                TimedTrace.WriteException(false, e, _hostPin);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public partial class PinDataChangedQuickEvent : QuickEvent<RTPinHlp, PinValue>, IQuickEventHandler<INetRTPin, PinValue>, IDisposable
        {
            /// <summary>
            /// Only one of these two fields is set: the .Net pin, or for a COM pin, the pin cast to
            /// its event interface.
            /// </summary>
            private INetRTPin _netPin;
            private _IPinDataEvents_Event _pin;

            private event PinValueChangedHandler _standardPinValueChangedEvent;

            public PinDataChangedQuickEvent(RTPinHlp source) : base(source, false)
            {
                _netPin = source._pin as INetRTPin;

                // A COM pin that lacks _IPinDataEvents_Event makes this cast throw, and the
                // constructor of the owning wrapper fails with it.
                if (_netPin == null)
                {
                    _pin = (_IPinDataEvents_Event) source._pin; // _IPinDataEvents_Event - multicast event interface
                }
            }

            /// <summary>
            /// Shares _handlersSynchObj with the quick-handler overloads, so the no-subscribers
            /// test and the add happen together. Subscribe is called outside the lock, and only by
            /// the caller whose add took the subscriber count from zero.
            /// </summary>
            internal void Add(PinValueChangedHandler handler)
            {
                //Если должен быть подписан, то подписываем
                bool shouldSubscribe;
                lock (_handlersSynchObj)
                {
                    shouldSubscribe = (_handlers.Length == 0 && _standardPinValueChangedEvent == null);
                    _standardPinValueChangedEvent += handler;
                }

                if (shouldSubscribe)
                {
                    Subscribe();
                }
            }

            /// <summary>
            /// Mirrors Add: the last removal across both lists triggers Unsubscribe, again outside
            /// the lock. Removing a handler that was never added still runs the test, so on empty
            /// lists it calls Unsubscribe again.
            /// </summary>
            internal void Remove(PinValueChangedHandler handler)
            {
                // Если нужно отподписаться, то сделываем это до того, как выпадут объекты
                bool shouldUnsubscribe;
                lock (_handlersSynchObj)
                {
                    _standardPinValueChangedEvent -= handler;
                    shouldUnsubscribe = (_handlers.Length == 0 && _standardPinValueChangedEvent == null);
                }

                if (shouldUnsubscribe)
                {
                    Unsubscribe();
                }
            }

            /// <summary>
            /// The same rule applies to quick handlers. The zero test covers both the base handlers
            /// and the standard delegates, so the pin is subscribed once, whichever kind of handler
            /// arrives first.
            /// </summary>
            public override QuickEvent<RTPinHlp, PinValue> Add(IQuickEventHandler<RTPinHlp, PinValue> handler)
            {
                //Если должен быть подписан, то подписываем
                bool shouldSubscribe;
                lock (_handlersSynchObj)
                {
                    shouldSubscribe = (_handlers.Length == 0 && _standardPinValueChangedEvent == null);
                    base.Add(handler);
                }

                if (shouldSubscribe)
                {
                    Subscribe();
                }

                return this;
            }

            /// <summary>
            /// The unsubscribe test runs after the removal and counts both kinds of handler.
            /// </summary>
            public override QuickEvent<RTPinHlp, PinValue> Remove(IQuickEventHandler<RTPinHlp, PinValue> handler)
            {
                // Если нужно отподписаться, то сделываем это до того, как выпадут объекты
                bool shouldUnsubscribe;
                lock (_handlersSynchObj)
                {
                    base.Remove(handler);
                    shouldUnsubscribe = (_handlers.Length == 0 && _standardPinValueChangedEvent == null);
                }

                if (shouldUnsubscribe)
                {
                    Unsubscribe();
                }

                return this;
            }

            /// <summary>
            /// Entry point for COM pin change notifications. The value arrives by ref, and a
            /// relabeled date is written back into pvarVal.
            /// </summary>
            private void RTPinHlp_PinDataChanged(ref object pvarVal, _FILETIME ftTimeStamp, uint dwValidity)
            {
                DateTime time = SelbeLiaConversions.FILETIMEToDateTimeUtc(ftTimeStamp);

                // Notifications whose timestamp converts to DateTime.MinValue are dropped without
                // reaching any subscriber.
                if (time == DateTime.MinValue)
                {
                    return;
                }
                // Дата из COM приходит без признака локального времени
                if (pvarVal is DateTime)
                {
                    DateTime loc = (DateTime)pvarVal;
                    // Unlike GetValue, this relabels only Unspecified dates as Local, and Utc or
                    // Local dates are forwarded as they are. The ticks are unchanged in every
                    // case.
                    if (loc.Kind == DateTimeKind.Unspecified)
                    {
                        pvarVal = new DateTime(loc.Ticks, DateTimeKind.Local);
                    }
                }

                FireEvents(new PinValue(pvarVal, dwValidity, time));
            }

            private void FireEvents(PinValue value)
            {
                // Quick handlers run first, and then the standard delegates, with the owning
                // RTPinHlp as the sender.
                Fire(value);

                if (_standardPinValueChangedEvent != null)
                {
                    _standardPinValueChangedEvent(_source, new PinValueChangedEventArgs { NewValue = value });
                }
            }

            /// <summary>
            /// Receives .Net pin notifications and forwards them to the same fan-out; source and
            /// qEvent are not used.
            /// </summary>
            public void OnQuickEvent(INetRTPin source, QuickEvent<INetRTPin, PinValue> qEvent, PinValue arg)
            {
                FireEvents(arg);
            }

            /// <summary>
            /// Unsubscribes only when something was subscribed, clears the standard delegates and
            /// drops both pin references. This method does not remove quick handlers from the base
            /// list.
            /// </summary>
            public void Dispose()
            {
                // При полной диспозиции отписываемся от всех
                bool shouldUnsubscribe;
                lock (_handlersSynchObj)
                {
                    shouldUnsubscribe = (_handlers.Length > 0 || _standardPinValueChangedEvent != null);
                    _standardPinValueChangedEvent = null;
                }

                if (shouldUnsubscribe)
                {
                    Unsubscribe();
                }

                _pin = null;
                _netPin = null;
            }
        }
    }
}
