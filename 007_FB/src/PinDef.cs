/*
 * Wraps one pin of a function block definition and builds its runtime pin helper lazily. The
 * runtime object comes either from a newer factory or from a COM object chosen by pin kind. Value,
 * quality, timestamp and blocking calls go through RTPinHlp, so the first of them creates the
 * runtime pin from the current Type, Name, ID, ValueType and DefaultValue. ReleaseRTPins detaches
 * and drops the cached helper, and the next access builds a fresh one. The obsolete overloads
 * convert OPC value and quality types to PinValue and PinQuality before forwarding.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Alvavio.Opc;
using AlvaVio.Library;
using AlvaVio.Library.SelbeLia;
using AlvaVio.OPC;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLia.RT.PinImpl;
using SelbeLia.Services.ObjectFactory;


namespace FB
{
    //-----------------------------------------------------------------------------------------
    public class PinDef : ItemDef, IComparable, INotifyPropertyChanged
    {
        //--------------------------------------------------------------------------------------
        ~PinDef()
        {
            // Clears the cached runtime pin's host reference when the definition is collected.
            ReleaseRTPins();
        }
        //--------------------------------------------------------------------------------------        
        public PinType Type
        {
            get { return _type; }
            // Raises OnChanged on every assignment, even when the value is the same. An already
            // built RTPinHlp keeps the type it was created with.
            set { _type = value; OnChanged(); }
        }
        //--------------------------------------------------------------------------------------
        public override NativePinTypes PTType
        {
            get
            {
                // Only PinType.Pin reports Input; every other PinType value reports Output.
                if (_type == PinType.Pin)
                    return NativePinTypes.Input;
                return NativePinTypes.Output;
            }
        }
        //--------------------------------------------------------------------------------------
        PinType _type;
        /// <summary>
        /// Kept out of XML serialization. It is applied only once, when the runtime pin is first
        /// created.
        /// </summary>
        [XmlIgnore]
        public object DefaultValue;
        public static object CreateRTPin(PinType type, bool multiPinMode, ITreePinHlp treePin)
        {
            // When the setting is on, the factory gets the type, the mode and the tree pin
            // directly. Otherwise a COM class id is chosen and the tree pin is not used.
            if (MSSettings.UsingNewRTPin)
                return PinInternalBase.CreateNew(type, multiPinMode, treePin);
            Guid guidOfObjectToCreate = type == PinType.Pin ? MyConsts.clsidPin : MyConsts.clsidPout;
            // Example: Pin with multiPinMode true gives clsidMultiPin, Pin with false gives
            // clsidPin, and any other type gives clsidPout whatever the mode.
            if (type == PinType.Pin && multiPinMode)
                guidOfObjectToCreate = MyConsts.clsidMultiPin;
            return ObjectFactoryService.Instance.CreateCOMObject(guidOfObjectToCreate);
        }
        RTPinHlp _rtPin;
        //--------------------------------------------------------------------------------------        
        public RTPinHlp RTPinHlp
        {
            get
            {
                if (_rtPin == null)
                {
                    // Multi-pin mode applies only when the pin has a Parent and FB.UseMultiPinMode
                    // is set. The raw _treePin field is passed, so it is null unless TreePinHlp
                    // was read earlier.
                    _rtPin = new RTPinHlp(CreateRTPin(_type, Parent != null && FB.UseMultiPinMode, _treePin), _treePin);
                    _rtPin.Host = Parent;

                    // A null Name is not copied, so the helper's name is left unassigned.
                    if (Name != null)
                        _rtPin.Name = Name;
                    _rtPin.ID = ID;
                    
                    Type t = ValueType;
                    if(t != null)
                        _rtPin.ValueType = t;
                    
                    // If the runtime pin rejects the default value, the exception is traced and
                    // skipped, and the helper is still cached and returned.
                    try
                    {
                        if (DefaultValue != null)
                            _rtPin.ObjectValue = DefaultValue;
                    }
                    catch (Exception Err)
                    {
                        TimedTrace.WriteException(false, Err);
                    }
                }
                return _rtPin;
            }
            // Assigning replaces the cached helper without clearing the old one's host, and only
            // this setter raises PropertyChanged for RTPinHlp.
            set { _rtPin = value; NotifyPropertyChanged("RTPinHlp"); }
        }
        //--------------------------------------------------------------------------------------        
        public void RemoveRTPinConnections()
        {
             // Checks the field rather than the property, so no runtime pin is created just to
             // clear connections.
             if (_rtPin != null)
                _rtPin.RemoveConnections();
        }
        //--------------------------------------------------------------------------------------        
        protected ITreePinHlp _treePin;
        //--------------------------------------------------------------------------------------        
        public virtual ITreePinHlp TreePinHlp
        {
            get
            {
                // Looked up once by LongName under the parent FB's tree item, then cached. Parent
                // must be set.
                if (_treePin == null)
                    _treePin = (ITreePinHlp)Parent.FB.TreeItemHlp.GetChild(LongName);
                return _treePin;
            }
        }
        //--------------------------------------------------------------------------------------        
        public object GetValue()
        {
            return RTPinHlp.ObjectValue;
        }

        public object OldValue;

        public object GetValueSetOld()
        {
            // Keeps the read value in OldValue so later reads can be compared with it. This read
            // also creates the runtime pin if it is missing.
            OldValue = RTPinHlp.ObjectValue;
            return OldValue;
        }
        //--------------------------------------------------------------------------------------        
        [Obsolete("Use SetQuality(PinQuality)")]
        public void SetQuality(AlvaVio.OPC.OpcQuality quality)
        {
            SetQuality(new PinQuality((uint)quality));
        }
        //--------------------------------------------------------------------------------------  
        public void SetQuality(OpcQualityBits quality)
        {
            SetQuality(new PinQuality(quality));
        }
        //--------------------------------------------------------------------------------------        
        public void SetQuality(PinQuality quality)
        {
            // A quality change is sent as a null value stamped with the current UTC time.
            RTPinHlp.SetValue(new PinValue(null, quality, DateTime.UtcNow));
        }
        //--------------------------------------------------------------------------------------
        [Obsolete("Use RTPin.Quality")]
        public AlvaVio.OPC.OpcQuality GetQuality()
        {
            // Narrows the quality bits through int and short to the OPC enum, so only the low 16
            // bits remain.
            return (OpcQuality)(short)(int)RTPinHlp.Quality.OpcQualityBits;
        }
        //--------------------------------------------------------------------------------------
        public DateTime GetTimeStamp()
        {
            return RTPinHlp.TimeStamp;
        }
        //--------------------------------------------------------------------------------------
        [Obsolete("Use SetValue(PinValue)")]
        public void SetValue(AlvaVio.OPC.OpcValue value)
        {
            SetValue(value, 0);
        }
        //--------------------------------------------------------------------------------------
        [Obsolete("Use SetValue(PinValue)")]
        public void SetValue(AlvaVio.OPC.OpcValue value, ReceiveValueFlags flags)
        {
            // Keeps the legacy value's own timestamp instead of stamping the current time.
            RTPinHlp.SetValue(new PinValue(value.Value, new SelbeLia.Hlp.Pins.PinQuality((uint)value.Quality), value.Time), flags);
        }
        //--------------------------------------------------------------------------------------
        public void SetValue(PinValue value)
        {
            SetValue(value, ReceiveValueFlags.None);
        }
        //--------------------------------------------------------------------------------------
        public void SetValue(PinValue value, ReceiveValueFlags flags)
        {
            RTPinHlp.SetValue(value, flags);
        }
        //--------------------------------------------------------------------------------------
        public void IndirectSetTime(DateTime time)
        {
            // Changes only the timestamp, without sending a new value.
            RTPinHlp.TimeStamp = time;
        }
        //---------------------------------------------------------------------------------
        public override void ReleaseRTPins()
        {
            if (_rtPin != null)
            {
                // Clearing the host is guarded so that an exception from the runtime object
                // doesn't stop the release.
                try
                {
                    _rtPin.Host = null;
                }
                catch { }
                // Dropping the reference makes the next RTPinHlp access build a new runtime pin.
                _rtPin = null;
            }
        }
        //--------------------------------------------------------------------------------------
        public bool RTBlocked
        {
            // Reading or writing this creates the runtime pin if needed.
            set { RTPinHlp.RTBlocked = value; }
            get { return RTPinHlp.RTBlocked; }
        }
        //--------------------------------------------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;
        //--------------------------------------------------------------------------------------
        protected void NotifyPropertyChanged(string name)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        //--------------------------------------------------------------------------------------
        [Obsolete("Use RTPinHlp")]
        public object RTPin
        {
            get { return RTPinHlp.Pin; }
        }
        //--------------------------------------------------------------------------------------
        public PinValue Value
        {
            get { return RTPinHlp.GetValue(); }
            set { SetValue(value); }
        }
        //--------------------------------------------------------------------------------------
        public int CompareTo(object obj)
        {
            PinDef o = (PinDef)obj;
            // Orders by ID ascending; for example, IDs 3 and 7 give -4, so 3 sorts first. A
            // non-PinDef argument throws InvalidCastException.
            return this.ID - o.ID;
        }
        //--------------------------------------------------------------------------------------
    }
}
