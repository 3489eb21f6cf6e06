/*
 * Reads the current values of a batch of pins with subcommand 25 and writes the results back into
 * those pins. The request carries read flags, the pin count, the manager's maximum context size
 * and each pin's address in the chosen address form. The reply holds 24-byte value records
 * starting at offset 10, decoded in pin order by NativeValue and handed to RT or parameter pins.
 * When done, the reading manager is notified.
 */
using System;
using System.Text;

using SelbeLia.Common.Logging;
using Controllers.Configuration;
using Controllers.RT.Statistics;
using SelbeLia.Interfaces;
using SelbeLia.Hlp;
using AlvaVio.OPC;
using SelbeLia.Hlp.Pins;

namespace Controllers.RT.Commands
{
    public class ReadDataExCommand : ReadDataCommand
    {
        /// <summary>
        /// Sent as a 16-bit bit mask. UseFullRParam is on by default, which matches the 24-byte
        /// records ProcessResult parses.
        /// </summary>
        [Flags]
        public enum ReadFlags : ushort
        {
            UseId8 = 1,
            UseFullRParam = 2,
            AllowReserv = 4
        }


        int _maxContextSize;
        ReadFlags _flags = ReadFlags.UseFullRParam;


        public ReadDataExCommand(ControllerPin[] pins, ControllerDriver driver, GlobalPinAddressType addressType)
            : base(pins, driver, addressType)
        {
            // An address type of 0 falls back to Index4, and UniqueId8 also sets the UseId8
            // request flag.
            _addressType = addressType == 0 ? GlobalPinAddressType.Index4: addressType;
            if (_addressType == GlobalPinAddressType.UniqueId8)
            {
                _flags |= ReadFlags.UseId8;
            }
            _maxContextSize = _driver.Manager.Ability.MaxContextSize;
        }

        public override void InitCommand()
        {
            InitRequest();
            AddStartSignature((byte)25);       
            // Reply length varies with the number of values, so only the three header bytes are
            // enforced before ProcessResult runs.
            _replyMessageLength = 0;

            // Payload: 2-byte flags, 2-byte count, 4-byte maximum context size, then the address
            // bytes of each pin in _pins order, followed by the CRC.
            AddBytesToCommand((short)_flags);
            AddBytesToCommand(BitConverter.GetBytes((short)_count));
            AddBytesToCommand(BitConverter.GetBytes(_maxContextSize));
           
            foreach (ControllerPin pin in _pins)
            {
                AddBytesToCommand(pin.GlobalPin.GetAddressBytes(_addressType));
            }
            AddCrcToMessage();
        }

        protected override bool ProcessResult()
        {
            // Records start at offset 10, after the header, address type at 3, returned count at 4
            // and length at 6; bytes 8–9 are skipped.
            int index = 10;
            if (ReplyMessage.Length < index)
            {
                return ProcessError(ReplyStatus.WrongLength.ToString());
            }
            byte typeAddressParam = ReplyMessage[3];
            short realCount=BitConverter.ToInt16(ReplyMessage, 4);
            short msgLength = BitConverter.ToInt16(ReplyMessage, 6);
            using (CachedLogger logger = new CachedLogger("ReadDataCommandEx.ProcessResult", _commandLogger))
            {
                // The controller may return fewer values than requested. Example: 5 pins with
                // realCount 3 updates only the first three pins, and any values beyond
                // _pins.Length are ignored.
                int pinCount = Math.Min((int)realCount, _pins.Length);
                for (int i = 0; i < pinCount; i++)
                {
                    ControllerPin pin = _pins[i];

                    try
                    {
                        NativeValue newValue = new NativeValue(ReplyMessage, ref index);

                        newValue.CorrectValue(pin.ValueType, false, _driver.Instance);

                        // RT pins are updated only when reading from the controller is allowed;
                        // parameter pins are always updated. The blocked state comes from the
                        // ValueBlocked flag in either case.
                        if (pin.Type == PinType.InRT && pin.AllowReadFromController)
                        {
                            RTPinHlp rtPin = (pin.RTPinHlp as RTPinHlp);
                            PinValue v = new PinValue(newValue.Value, new PinQuality((uint)newValue.Quality), newValue.Time);
                            rtPin.SetValue(v, 0);
                            rtPin.RTBlocked = ((newValue.Flags & ValueFlags.ValueBlocked) != 0);
                        }
                        if (pin.Type == PinType.InParam)
                        {
                            pin.SetNativeValue(newValue, _driver.Instance.DoArchiving ? ReceiveValueFlags.Archive : 0, _driver);
                            pin.RTBlocked = ((newValue.Flags & ValueFlags.ValueBlocked) != 0);
                        }

                        if (logger.CachedEnabled)
                        {

                            logger.Trace("\n\t {0} - {1}", pin.GlobalPin, newValue);

                        }
                    }
                    catch (Exception er)
                    {
                        if (logger.CachedEnabled)
                        {
                            logger.Trace("Error in pin {0} : {1}", pin.Name, er);
                        }
                        // A record that cannot be decoded, for example because the reply is too
                        // short, marks only that pin as waiting for initial data. The loop moves
                        // on, though index has not advanced past the bad record.
                        pin.SetQuality(OpcQualityBits.BadWaitingForInitialData);
                    };

                }
                if (logger.CachedEnabled)
                {
                    logger.Trace("Count={0} RealCount={1}", _count, realCount);

                }

                // Runs after every returned pin is handled, including those that failed, and
                // ProcessResult then reports success.
                _driver.Manager.ReadingManager.OnReadDataCommandDone(this);
                return true;
            }

        }


    }
}
