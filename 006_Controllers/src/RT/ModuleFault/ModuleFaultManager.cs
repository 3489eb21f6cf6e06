/*
 * Reads module fault pins in batches and turns each pin value into a fault event for the pin's
 * parent module. The caller polls CheckForStartNewReading to rewind the batch position. It then
 * uses NeedToSendCommand and GetNextCommand to fetch read commands and feeds received values to
 * SetEventState. When event archiving is enabled, no commands are built and archived values are
 * ignored in SetEventState.
 */
using System;
using System.Collections.Generic;
using Controllers.RT.Commands;
using AlvaVio.Library;
using SelbeLia.Common.Events;
using SelbeLia.Common.Logging;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.RT;

namespace Controllers.RT.ModuleFault
{
    public class ModuleFaultManager
    {
        private readonly ControllerDriver _driver;

        private readonly TimeSpan _timeout;
        /// <summary>
        /// Replaced in the constructor by the driver manager's pin list, so the list is shared
        /// rather than owned.
        /// </summary>
        private readonly List<ControllerPin> _faultPins = new List<ControllerPin>();
        /// <summary>
        /// Cache of each pin's parent module, filled on the first value seen for that pin.
        /// </summary>
        private readonly Dictionary<ControllerPin, ITreeObjectHlp> _moduleByPin = new Dictionary<ControllerPin, ITreeObjectHlp>();
        private DateTime _lastStart;
        /// <summary>
        /// Position in _faultPins of the next pin to read; it equals the count once a pass is
        /// finished.
        /// </summary>
        private int _currentIndex;

        private readonly bool _useEventArchiveFaults;
        private readonly string _message;
        private readonly ESysConditions _conditions;

        private readonly LoggerHlp _logger;

        protected int _driverReadingCycle;

        public ModuleFaultManager(ControllerDriver driver)
        {
            _driver = driver;
            _timeout = TimeSpan.FromMilliseconds(_driver.Instance.ReadTimeout);
            // Archive mode needs both archiving switched on and a nonzero archive size.
            _useEventArchiveFaults = driver.Instance.DoArchiving && driver.Instance.MaxArchivEventsSize != 0;

            _conditions = ESysConditions.scModuleFault;
            _message =
                "Отказ модуля"
                ;
            
            _driver.CorrectConditions(ref _conditions);
            _logger = _driver.Logger;

            _message = _driver.CorrectMessage(_message);
            _faultPins = _driver.Manager.ModulesFaultPins;
        }

        public bool NeedToSendCommand
        {
            get { return !_useEventArchiveFaults && _currentIndex < _faultPins.Count; }
        }

        public void CheckForStartNewReading()
        {
            // A new pass starts only when three conditions hold: the previous pass is finished,
            // more than the read timeout has passed since it started, and the driver has begun
            // another reading cycle. Because _lastStart starts at its default minimum, the time
            // condition holds on the first check.
            if (_currentIndex == _faultPins.Count && 
                DateTime.UtcNow - _lastStart > _timeout &&
                _driver.ReadingCycle != _driverReadingCycle)
            {
                _lastStart = DateTime.UtcNow;
                _currentIndex = 0;
                _driverReadingCycle = _driver.ReadingCycle;
                if (_logger.CachedEnabled)
                {
                    _logger.Trace(
                        "Отказ модуля"
                        , "StartNewReading {0} -> {1}", _driverReadingCycle, _driver.ReadingCycle);
                }
            }
        }


        public ControllerCommand GetNextCommand()
        {
            var pins = new List<ControllerPin>();

            // Collects up to MaxNumberOfParameters pins from the current position. Example: 25
            // pins and a limit of 10 give batches of 10, 10 and 5 over three calls.
            while (pins.Count < _driver.Manager.Ability.MaxNumberOfParameters && _currentIndex < _faultPins.Count)
            {
                ControllerPin pin = _faultPins[_currentIndex++];
                pins.Add(pin);
            }

            // In archive mode the index still advances, but null is returned.
            return _useEventArchiveFaults
                       ? null
                       : new ReadDataCommand(pins.ToArray(), _driver, _driver.Manager.CurrentPinAddressType);
        }

        public void SetEventState(ControllerPin pin, NativeValue nativeValue, ReceiveValueFlags flags)
        {
            if (_useEventArchiveFaults && (flags & ReceiveValueFlags.rvf_waseventarchive) != 0)
            {
                return;
            }

            if (!_moduleByPin.ContainsKey(pin))
            {
                _moduleByPin[pin] = (ITreeObjectHlp) ((ITreeObjectHlp) pin.TreePinHlp).GetParent(SelbeLiaLib.EParentType.TypeId);
            }
            var module = _moduleByPin[pin];


            // A true value means the module works, so the event is switched off; false switches it
            // on. The event text is the message followed by the module name, keyed by the module
            // ID and stamped with the value's time.
            var on = nativeValue.Value.Convert<bool>();
            var status = on ? EventStatus.EventOff : EventStatus.EventOn;
            _driver.Manager.SetEventState(_conditions, _message + " " + module.Name, status, module.ID, nativeValue.Time);
            if (_logger.CachedEnabled)
            {
                _logger.Trace(
                    "Отказ модуля"
                    , "[{0}] = {1}", module.Name, on);
            }
        }
    }
}
