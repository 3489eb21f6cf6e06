/*
 * Runs one controller command over a connected modem as a write followed by a read, then passes
 * the result to the base command processor through ReplyReceived. PortSendCommand wraps the
 * request in a fixed-size frame that carries a rolling counter and starts an asynchronous write.
 * The write-completion handler starts a read, and the read-completion handler unwraps the answer
 * and checks the counter. Each modem operation is tagged with a fresh Guid, and a completion with
 * a different tag drops the connection. If the modem disconnects or deinitializes at any stage,
 * every handler is unhooked, the state becomes Disconnected and the command ends with an empty
 * reply.
 */
using SelbeLia.Common.Events;
using AlvaVio.Library;
using System;
using System.Collections;
using Controllers.Ports;
using Controllers.RT.Commands;

namespace Controllers.RT.Modem
{
    public class ModemCommandProcessor:CommandProcessor
    {
        /// <summary>
        /// Progress of the single exchange; both Done and Disconnected make IsRequestEnd report
        /// that the request has finished.
        /// </summary>
        private enum ModemProcessorStatus
        {
            Init,
            Writing,
            Reading,
            Done,
            Disconnected
        }

        /// <summary>
        /// Modem taken from the connection manager at construction. Every handler is attached to
        /// it, and the same instance serves as the lock around starting a write.
        /// </summary>
        private RTModem _modem;
        private ModemProcessorStatus _status;
        /// <summary>
        /// Tag of the modem operation now awaited. It is renewed before the write and again before
        /// the read so that completions can be matched.
        /// </summary>
        private Guid _id;
        private ushort _password;
        /// <summary>
        /// Rolling frame number, advanced before every send and expected back in the answer frame.
        /// </summary>
        private ushort _counter;

        /// <summary>
        /// Builds a frame of a 2-byte number, 2 bytes from the second argument, 1 length byte, the
        /// message, and zero padding up to 251 message bytes, in BitConverter's platform byte
        /// order. Every frame is therefore 256 bytes; a 10-byte message gives 5 + 10 + 241. The
        /// message must be at most 251 bytes, because a longer one makes the padding size negative.
        /// </summary>
        public static byte[] WrapMessage(ushort number, ushort password, byte[] message)
        {
            ArrayList list = new ArrayList();

            list.AddRange(BitConverter.GetBytes(number));
            list.AddRange(BitConverter.GetBytes(password));
            list.Add((byte)message.Length);
            list.AddRange(message);

            byte[] zeroes = new byte[251 - message.Length];
            list.AddRange(zeroes);

            return (byte[])list.ToArray(typeof(byte));
        }

        /// <summary>
        /// Reverses WrapMessage: returns the message bytes and puts the second 2-byte field into
        /// the out parameter. The result is an empty array when the frame is null or shorter than
        /// the 5-byte header (out value 0). It is also empty when the length byte is 0, above 251,
        /// or larger than the bytes after the header; an 8-byte frame with length byte 5 has only 3
        /// bytes left, so it yields empty.
        /// </summary>
        public static byte[] UnwrapFrame(byte[] frame, out ushort password)
        {
            if (frame == null || frame.Length < 5)
            {
                password = 0;
                return new byte[0];
            }

            ushort success = BitConverter.ToUInt16(frame, 0);
            password = BitConverter.ToUInt16(frame, 2);
            byte length = frame[4];

            if (length <= 0 || length > 251 || length > frame.Length - 5)
                return new byte[0];

            byte[] message = new byte[length];

            Array.Copy(frame, 5, message, 0, length);

            return message;
        }

        /// <summary>
        /// The driver must be a ModemDriver whose connection manager already holds a connected
        /// modem. Loss handlers are hooked here so that a drop is noticed even before any write
        /// starts.
        /// </summary>
        public ModemCommandProcessor(ControllerCommand command, ControllerDriver driver)
            :base(command, driver)
        {
            _modem = ((ModemDriver)driver).ModemConnectionManager.ConnectedModem;
            _modem.OnDisconnected += new OnStateChanged(_modem_OnDisconnected);
            _modem.OnDeinitialized += new OnStateChanged(_modem_OnDeinitialized);
            _password = ((Controllers.Modem.ControllerModemInterface)((ModemDriver)_driver).Port.Interface).Password;
        }

        private void RemoveEvent()
        {
            _modem.OnDisconnected -= new OnStateChanged(_modem_OnDisconnected);
            _modem.OnDeinitialized -= new OnStateChanged(_modem_OnDeinitialized);
            _modem.OnWriteCompleted -= new OnWriteCompleted(_modem_OnWriteCompleted);
            _modem.OnReadCompleted -= new OnReadCompleted(_modem_OnReadCompleted);
        }

        /// <summary>
        /// Shared end for both loss events. Every handler is unhooked first so later completions
        /// from this modem no longer reach the processor, and then the command finishes with an
        /// empty reply.
        /// </summary>
        private void Disconnect(RTModem modem)
        {
            if (_modem != modem)
                throw new Exception("_modem != modem");
            RemoveEvent();
            _status = ModemProcessorStatus.Disconnected;
            _reply = new byte[0];
            ReplyReceived();
        }

        private void _modem_OnDeinitialized(RTModem modem, string description)
        {
            Disconnect(modem);
        }

        private void _modem_OnDisconnected(RTModem modem, string description)
        {
            Disconnect(modem);
        }

        protected override void PortSendCommand()
        {
            // The modem was lost before sending, so the command completes at once with an empty
            // reply and the modem is not touched.
            if (_status == ModemProcessorStatus.Disconnected)
            {
                _reply = new byte[0];
                ReplyReceived();
                return;
            }

            _status = ModemProcessorStatus.Writing;
            // The counter wraps from 65535 back to 0 rather than overflowing.
            _counter = (_counter == ushort.MaxValue) ? (ushort)0 : (ushort)(_counter + 1);
            // A ReplyMesAdjustedLength of 0 gives a 1000-byte buffer. PortEndCommand reports this
            // buffer's length unless the read replaces it.
            int count = ActiveCommand.ReplyMesAdjustedLength == 0 ? 1000 : ActiveCommand.ReplyMesAdjustedLength;
            _reply = new byte[count];
            // The write handler is attached before BeginWrite so that an early completion is not
            // missed.
            _modem.OnWriteCompleted += new OnWriteCompleted(_modem_OnWriteCompleted);
            _id = Guid.NewGuid();
            // ModemManager.Update holds this same modem lock while it decides whether to start
            // dialing, so the readiness check and the write start do not interleave with that
            // decision.
            lock (_modem)
            {
                // If the modem cannot read or write, it is deinitialized; OnDeinitialized then
                // runs Disconnect, which ends the command.
                if (_modem.CanReadOrWrite)
                {
                    _modem.BeginWrite(WrapMessage(Const.Number, _counter, _request), _id);
                }
                else
                    _modem.StartDeinitializing();
            }
        }

        /// <summary>
        /// Returns 0 after a disconnect; otherwise returns the length of the reply buffer as it
        /// stands.
        /// </summary>
        protected override int PortEndCommand()
        {
            if (_status == ModemProcessorStatus.Disconnected)
                return 0;
            return _reply.Length;
        }

        /// <summary>
        /// The command is cancelled by deinitializing the modem, and the resulting OnDeinitialized
        /// event runs Disconnect.
        /// </summary>
        protected override void PortCancelCommand()
        {
            if (_status == ModemProcessorStatus.Disconnected)
                return;
            _modem.StartDeinitializing();
        }

        public override bool IsRequestEnd()
        {
            if (base.IsRequestEnd())
                return true;

            return _status == ModemProcessorStatus.Done || _status == ModemProcessorStatus.Disconnected;
        }

        void BreakModemConnection()
        {
            if (_modem.CanBreakCurrentConnection)
                _modem.BreakCurrentConnection();
            else
                _modem.StartDeinitializing();
        }

        private void _modem_OnWriteCompleted(object id)
        {
            if (_status == ModemProcessorStatus.Disconnected)
            {
                _modem.OnWriteCompleted -= new OnWriteCompleted(_modem_OnWriteCompleted);
                return;
            }

            // A completion carrying a different Guid belongs to another operation, so the
            // connection is broken rather than used. An id that is not a Guid skips this check.
            if ((id is Guid) && (_id != (Guid)id))
            {
                BreakModemConnection();
                return;
            }
            
            _status = ModemProcessorStatus.Reading;
            _modem.OnWriteCompleted -= new OnWriteCompleted(_modem_OnWriteCompleted);
            _modem.OnReadCompleted += new OnReadCompleted(_modem_OnReadCompleted);
            _id = Guid.NewGuid();
            // The read timeout is half of the command-corrected ProcessingTimeMax. With
            // TimeoutReadTotal 5000, ProcessingTimeMax is 10000 ms; ModemLoadConfig triples that
            // to 30000, giving a 15000 ms read.
            double timeout = ActiveCommand.CorrectTimeout(_driver.ProcessingTimeMax.TotalMilliseconds) / 2d;
            if (_modem.CanReadOrWrite)
            {
                _modem.BeginRead((int)timeout, _id);
            }
            else
            {
                _modem.StartDeinitializing();
            }
        }

        private void _modem_OnReadCompleted(byte[] data, object id)
        {
            if (_status == ModemProcessorStatus.Disconnected)
            {
                _modem.OnReadCompleted -= new OnReadCompleted(_modem_OnReadCompleted);
                return;
            }

            if ((id is Guid) && (_id != (Guid)id))
            {
                BreakModemConnection();
                return;
            }

            _status = ModemProcessorStatus.Done;
            _modem.OnReadCompleted -= new OnReadCompleted(_modem_OnReadCompleted);
            ushort packetNumber;
            byte[] answer = UnwrapFrame(data, out packetNumber);
            // The counter echoed in the answer must equal the one sent; on a mismatch the reply is
            // empty and a trace line is written.
            if (packetNumber == _counter)
                _reply = answer;
            else
            {
                TimedTrace.WriteTimed(String.Format("_modem_OnReadCompleted : _counter = {0}, counter = {1}", _counter, packetNumber));
                _reply = new byte[0];
            }
            ReplyReceived();
        }

        /// <summary>
        /// Unhooks all four handlers; removing a handler that is not attached leaves the event
        /// unchanged.
        /// </summary>
        public override void Dispose()
        {
            RemoveEvent();
        }
    }
}
