/*
 * Writes the pending values of a group of pins in one request and clears them from the driver's
 * writing queue once the controller confirms. InitCommand snapshots each value it sends.
 * ProcessResult compares those snapshots with the values now pending, so only pins whose value did
 * not change during the exchange leave the queue.
 */
using System;
using System.Collections.Generic;
using Controllers.Configuration;
using SelbeLia.Common.Logging;

namespace Controllers.RT.Commands
{
    public class WriteGroupCommand : ControllerCommand
    {
        private List<ControllerPin> _pins;
        /// <summary>
        /// Snapshots taken in InitCommand, indexed like _pins.
        /// </summary>
        private List<NativeValue> _pinValues;

        /// <summary>
        /// Sent as a 16-bit count and compared with the count in the reply.
        /// </summary>
        private short _count;
        private GlobalPinAddressType _addressType;

        public WriteGroupCommand(List<ControllerPin> pins, ControllerDriver driver, GlobalPinAddressType addressType)
            : base(0x1F, driver)
        {
            _pins = pins;
            _count = (short)_pins.Count;
            _addressType = addressType;
        }
        
        public override void InitCommand()
        {
            _pinValues = new List<NativeValue>(_pins.Count);

            using (var l = new CachedLogger("WriteGroupCommand Init", _commandLogger))
            {
                InitRequest();
                // 0x1F or 0x20 by address type, raised by 2 to 0x21 or 0x22 when the driver can be
                // the current driver and is not in direct master state.
                byte cmdbyte = _addressType == GlobalPinAddressType.Index ? (byte)(0x1F) : (byte)(0x20);
                if (_driver.CanBeCurrentDriver && !_driver.DirectMasterState)
                    cmdbyte += 2;
                AddStartSignature(cmdbyte);
                // The reply holds an error byte at 3 and the controller's item count at 4.
                _replyMessageLength = 8;
                AddBytesToCommand(BitConverter.GetBytes(_count));
                foreach (var pin in _pins)
                {
                    var valueToSend = pin.GetNativeValueToSend();
                    _pinValues.Add(valueToSend);

                    AddBytesToCommand(pin.GlobalPin.GetAddressBytes(_addressType));
                    AddBytesToCommand(valueToSend.GetBytes(false));

                    if (l.CachedEnabled) l.Trace("\n\t {0} - {1}", pin.GlobalPin, valueToSend);
                }
                if (l.CachedEnabled) l.Trace("_count=[{0}]", _count);

                AddCrcToMessage();
            }
        }

        protected override bool ProcessResult()
        {
            byte error = ReplyMessage[3];

            var controllerCount = BitConverter.ToInt16(ReplyMessage, 4);
            // A count mismatch is treated like an error code, so no pin leaves the queue.
            if (error != 0 || controllerCount != _count)
            {
                return ProcessError(
                    String.Format("Ошибка записи данных в узел (code={0}, count={1}, _count={2})",
                    error, controllerCount, _count));
            }
            // The lock on the queue keeps other writers from changing it while matched pins are
            // removed.
            lock (_driver.Manager.WritinqQueue)
            {
                int i = 0;
                foreach (var pin in _pins)
                {
                    var valueToSend = pin.GetNativeValueToSend();
                    // Equality ignores time; a pin given a new value after sending keeps that
                    // value and stays queued for the next write.
                    if (_pinValues[i++].EqualsWithoutTime(valueToSend))
                    {
                        pin.ClearValueToSend();
                        _driver.Manager.WritinqQueue.Remove(pin);
                    }
                }
            }
            return true;
        }
    }
   
}
