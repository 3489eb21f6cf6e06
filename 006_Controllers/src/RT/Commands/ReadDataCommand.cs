/*
 * Reads the current values of a batch of controller pins in one request and spreads the reply over
 * them. InitCommand writes the pin count and each pin's address. ProcessResult cuts the reply into
 * fixed-size slots, one per pin in the same order, and updates either the pin's runtime helper or
 * the pin itself. ProcessError marks the pins as failed, and both paths report the finished
 * command to the driver's ReadingManager.
 */
using System;
using Controllers.Configuration;
using Controllers.RT.Statistics;
using FB;
using SelbeLia.Common.Logging;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;

namespace Controllers.RT.Commands
{
    public class ReadDataCommand : ControllerCommand
    {
        /// <summary>
        /// Order matters: the i-th reply slot belongs to _pins[i].
        /// </summary>
        protected ControllerPin[] _pins;
        protected int _count;
        protected GlobalPinAddressType _addressType;

        public ReadDataCommand(ControllerPin[] pins, ControllerDriver driver, GlobalPinAddressType addressType)
            : base(21, driver)
        {
            _pins = pins;
            _count = _pins.Length;
            _addressType = addressType;
            // Both statistics counters receive the same pin count.
            ReadStatistics.NumberOfPins = _count;
            ReadStatistics.NumberOfExternalRefPins = _pins.Length;
        }

        public override void InitCommand()
        {
            InitRequest();
            // The command byte is 21 or 23 by address type, plus one when the driver can be the
            // current driver and is not in direct master state, giving 22 or 24.
            byte cmdbyte = _addressType == GlobalPinAddressType.Index ? (byte)21 : (byte)23;
            if(_driver.CanBeCurrentDriver && !_driver.DirectMasterState)
                cmdbyte ++;
            AddStartSignature(cmdbyte);
            // Five header bytes, one SizeParamTotal slot per pin and two trailing bytes; with
            // SizeParamTotal 8 and 10 pins that is 5 + 80 + 2 = 87.
            _replyMessageLength = 5 + _driver.Instance.SizeParamTotal * _count + 2;
            AddBytesToCommand(BitConverter.GetBytes((short)_count));
            foreach (var pin in _pins)
            {
                AddBytesToCommand(pin.GlobalPin.GetAddressBytes(_addressType));
            }
            AddCrcToMessage();
        }

        /// <summary>
        /// Created on first use through the overridable factory and then cast, so a subclass
        /// factory must still return a ReadDataCommandStatistics.
        /// </summary>
        public ReadDataCommandStatistics ReadStatistics
        {
            get
            {
                if (_statistics == null)
                    _statistics = CreateCommandStatistics();

                return (ReadDataCommandStatistics)_statistics;
            }
        }

        protected override CommandStatistics CreateCommandStatistics()
        {
            return new ReadDataCommandStatistics();
        }

        protected override bool ProcessResult()
        {
            using (var l = new CachedLogger("ReadDataCommand.ProcessResult", _commandLogger))
            {
                int i = -1;
                foreach (var pin in _pins)
                {
                    i++;

                    try
                    {
                        // Slot i starts at 5 + SizeParamTotal * i and SizeParamValue bytes of it
                        // are decoded; pin 2 with SizeParamTotal 8 starts at 21.
                        var nativeValue = new NativeValue(ReplyMessage, 5 + _driver.Instance.SizeParamTotal * i,
                          _driver.Instance.SizeParamValue);
                        nativeValue.CorrectValue(pin.ValueType, false, _driver.Instance);
                        // Output pins readable from the controller update their runtime helper
                        // directly; a null value keeps the previous value, but quality, timestamp
                        // and blocked flag are still replaced.
                        if (pin.Type == PinType.Pout && pin.AllowReadFromController)
                        {
                            var rtPinHlp = pin.RTPinHlp;
                            if (nativeValue.Value != null)
                            {
                                rtPinHlp.ObjectValue = nativeValue.Value;
                            }
                            rtPinHlp.Quality = (PinQuality)(uint)nativeValue.Quality;
                            rtPinHlp.TimeStamp = DateTime.UtcNow;
                            rtPinHlp.RTBlocked = (nativeValue.Flags & ValueFlags.ValueBlocked) != 0;
                            rtPinHlp.FireValueChanged();
                        }
                        // Input pins go through SetNativeValue, archived only when the driver
                        // instance has archiving on; pins of other types are only traced.
                        if (pin.Type == PinType.Pin)
                        {
                            pin.SetNativeValue(nativeValue, _driver.Instance.DoArchiving ? ReceiveValueFlags.Archive :
                                    ReceiveValueFlags.None, _driver);
                            pin.RTBlocked = (nativeValue.Flags & ValueFlags.ValueBlocked) != 0;
                        }
                        if (l.CachedEnabled) l.Trace("\n\t {0} - {1}", pin.GlobalPin, nativeValue);
                    }
                    catch (Exception e)
                    {
                        if (l.CachedEnabled) l.Trace("Error in pin {0} : {1}", pin.Name, e);
                        // A failing pin is marked Bad and the loop goes on, so one bad slot does
                        // not stop the others.
                        pin.SetQuality(OpcQualityBits.Bad);
                    }
                }
                if (l.CachedEnabled) l.Trace("Count={0}", _count);

                _driver.Manager.ReadingManager.OnReadDataCommandDone(this);

                return true;
            }
        }

        /// <summary>
        /// Base handling runs first; then each input pin gets OnPinError, exceptions are swallowed
        /// per pin, and the reading manager is told the command is done, just as on success.
        /// </summary>
        protected override bool ProcessError(string message)
        {
            base.ProcessError(message);
            using (var l = new CachedLogger("ReadDataCommand.ProcessResult", _commandLogger))
            {
                foreach (var pin in _pins)
                {
                    try
                    {
                        if (pin.Type == PinType.Pin)
                            pin.OnPinError();
                        if (l.CachedEnabled) l.Trace("\n\t {0} - Error", pin.GlobalPin);
                    }
                    catch (Exception e)
                    {
                        if (l.CachedEnabled) l.Trace("Error in pin {0} : {1}", pin.Name, e);
                    }
                }

                _driver.Manager.ReadingManager.OnReadDataCommandDone(this);

                return true;
            }
        }
    }
}
