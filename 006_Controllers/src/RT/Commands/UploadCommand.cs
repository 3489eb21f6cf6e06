/*
 * Reads a file from the controller into memory in packets, driven by a three-step state machine.
 * Start opens the file by name; SendPacket repeats, asking for _packetSize bytes at _nextPos until
 * the controller flags the last packet; EndLoad closes it. InitCommand builds each step's request
 * from _state, and ProcessResult parses the reply and moves _state on. On success the rewound
 * stream goes to the completion callback, and on final failure the callback gets null.
 */
using System;
using System.Diagnostics;
using System.IO;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Common.Events;

namespace Controllers.RT.Commands
{
    public class UploadCommand : RerunnableControllerCommand
    {
        private readonly string _controllerFile;
        private readonly Action<Stream> _completed;
        /// <summary>
        /// Collects the payloads in order; each is appended only when its reported position matches
        /// _nextPos.
        /// </summary>
        protected MemoryStream _stream;
        /// <summary>
        /// Byte offset of the next expected packet; grows by each received payload size.
        /// </summary>
        private int _nextPos;
        /// <summary>
        /// Half of what fits after the 15-byte header; with MaxContextSize 1024 it is (1024 - 15) /
        /// 2 = 504.
        /// </summary>
        private int _packetSize;
        protected State _state;
        private int _size;
        private const int SendPacketHeaderSize = 15;

        public enum State
        {
            Start, SendPacket, EndLoad
        }

        protected UploadCommand()
        {
        }

        public UploadCommand(ControllerDriver driver, string controllerFile, Action<Stream> completed)
            : base(0x37, driver)
        {
            _controllerFile = controllerFile;
            _completed = completed;
            _packetSize = (_driver.Manager.Ability.MaxContextSize - SendPacketHeaderSize) / 2;
            _state = State.Start;
            _stream = new MemoryStream();
        }

        protected override bool ProcessResult()
        {
            int error;
            bool last = false;
            switch (_state)
            {
                case State.Start:
                    // Every reply carries its error code at offset 3.
                    error = ReplyMessage[3];
                    // The total size reported at offset 4 is kept in _size.
                    _size = BitConverter.ToInt32(ReplyMessage, 4);
                    break;
                case State.SendPacket:
                    error = ReplyMessage[3];
                    if (error == 0)
                    {
                        // Packet reply layout: last flag at 4, a 16-bit size at 5, position at 7,
                        // payload size at 11, payload from 15.
                        last = ReplyMessage[4] != 0;
                        short replySize = BitConverter.ToInt16(ReplyMessage, 5);
                        int atPosition = BitConverter.ToInt32(ReplyMessage, 7);
                        // A position mismatch becomes error 201 and nothing is written, so a
                        // repeated or skipped packet never ends up in the stream.
                        if (atPosition != _nextPos)
                        {
                            error = 201; // неверная позиция данных в файле
                        }
                        else
                        {
                            var size = BitConverter.ToInt32(ReplyMessage, 11);
                            // Payload starts right after the 15-byte packet header.
                            _stream.Write(ReplyMessage, SendPacketHeaderSize, size);
                            _nextPos += size;
                        }
                    }
                    break;
                case State.EndLoad:
                    error = ReplyMessage[3];
                    break;
                default:
                    throw new InvalidOperationException("Недопустимое состояние : " + _state);

            }

            if (error != 0)
            {
                // Controller errors and the local 201 both go through SetCustomError and then the
                // retrying ProcessError path.
                SetCustomError(error);
                string err = GetErrorDescription(error);
                return ProcessError(err);
            }
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("UploadCommand.ProcessResult " + LoadingItem, "PacketSize={0} NextPos={1} State={2}", _packetSize, _nextPos, _state);

            // A good reply resets the retry counter, so the limit counts consecutive failures of
            // one step, not failures across the whole upload.
            _errorsCount = 0;
            switch (_state)
            {
                case State.Start:
                    _state = State.SendPacket;
                    break;
                case State.SendPacket:
                    if (last)
                        _state = State.EndLoad;
                    break;
                case State.EndLoad:
                    _stream.Position = 0;
                    if (_completed != null)
                        _completed(_stream);
                    return true;
                default:
                    throw new InvalidOperationException("Недопустимое состояние : " + _state);
            }
            // Returning false keeps the command going, with the next request built from the new
            // _state.
            return false;
        }

        /// <summary>
        /// Raises a UserCommandFailed event and calls the callback with null so the caller learns
        /// of the failure.
        /// </summary>
        protected override bool OnError(string message)
        {
            var s = String.Format("Ошибка выгрузки {0} узла: {1}", LoadingItem, message);
            _driver.SetEventState(ESysConditions.UserCommandFailed, s, EventStatus.SimpleEvent);

            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("UploadCommand.OnError", s);
            
            if (_completed != null)
                _completed(null);

            return base.OnError(message);
        }

        public override void InitCommand()
        {
            InitRequest();
            AddStartSignature(0x37);
            // The state number is sent as the step code, followed by a 1 byte.
            AddBytesToCommand((byte)_state);
            AddBytesToCommand((byte)1);
            switch (_state)
            {
                case State.Start:
                    AddBytesToCommand((byte)0);
                    AddBytesToCommand(ConversionUtils.GetUTF8StringWithLength(ControllerFile));
                    _replyMessageLength = 10;
                    break;
                case State.SendPacket:
                    AddBytesToCommand(_nextPos);
                    AddBytesToCommand(_packetSize);
                    // When the controller supports variable reply lengths, 0 is used instead of
                    // the full 15 + _packetSize + 2 bytes.
                    _replyMessageLength = _driver.Manager.Ability.SupportVariableReplyLength ?
                        0 : SendPacketHeaderSize + _packetSize + 2;
                    break;
                case State.EndLoad:
                    _replyMessageLength = 6;
                    break;
            }
            AddCrcToMessage();
        }

        /// <summary>
        /// Triples the timeout with a floor of 5000: 1000 gives 5000 and 2000 gives 6000.
        /// </summary>
        public override double CorrectTimeout(double timeout)
        {
            if (timeout * 3 < 5000.0)
                return 5000;
            return timeout * 3;
        }

        protected string LoadingItem
        {
            get
            {
                return "файла " + ControllerFile;
            }
        }

        public override string ToString()
        {
            return "выгрузка " + LoadingItem;
        }

        public override string CommandID
        {
            get
            {
                return ControllerFile;
            }
        }

        public string ControllerFile
        {
            get { return _controllerFile; }
        }
    }
}
