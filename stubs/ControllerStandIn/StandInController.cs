// Stand-in for the controller device (the native runtime on a controller, or its emulator), which is not
// here. It answers the frames of 006's drivers on a loopback UDP port, from what it receives: it keeps the
// configuration id and the clock it is given. It computes no protection answer (the protection word of its
// check-connection reply is 0), holds no licence and answers no other command.
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlvaVio.Library;

namespace ControllerStandIn
{
    public class StandInController : IDisposable
    {
        private const byte CommandCode = 0x41;
        private const byte CheckConnection = 0x41;
        private const byte TimeSync = 0x43;
        private const byte SetRTConfigId = 0x44;

        // Time sync flag: report the difference, leave the clock (ESetTimeFlags.stfOnlyCheckTime in 006).
        private const uint OnlyCheckTime = 0x08;

        // Reply flags of the check-connection answer (ControllerStateFlags in 006).
        private const uint ConfigDiffer = 0x00000040;
        private const uint RTConfigEquals = 0x00000080;

        /// <summary>Program version reported: the first that takes time sync flags.</summary>
        private const uint ProgramVersion = 0x0100013F;

        private readonly UdpClient _udp;
        private readonly byte _deviceNum;
        private readonly Thread _thread;
        private readonly DateTime _started = DateTime.UtcNow;
        private byte[] _configId = new byte[16];
        private TimeSpan _clockOffset = TimeSpan.Zero;
        private volatile bool _answering = true;
        private volatile bool _disposed;

        public StandInController(int port, byte deviceNum = 0)
            : this(IPAddress.Loopback, port, deviceNum)
        {
        }

        /// <summary>
        /// On another loopback address (127.0.0.2 ...): the reserve controller of a redundant node, which the
        /// drivers reach on the same UDP port as the main one.
        /// </summary>
        public StandInController(IPAddress address, int port, byte deviceNum = 0)
        {
            _deviceNum = deviceNum;
            _udp = new UdpClient(new IPEndPoint(address, port));
            _thread = new Thread(Run) { IsBackground = true, Name = "ControllerStandIn:" + port };
            _thread.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_udp.Client.LocalEndPoint).Port; }
        }

        /// <summary>
        /// The device clock's offset from this machine's clock; a time sync that sets the time clears it.
        /// </summary>
        public TimeSpan ClockOffset
        {
            get { return _clockOffset; }
            set { _clockOffset = value; }
        }

        /// <summary>
        /// Off: the device stays silent, as a controller whose link is down.
        /// </summary>
        public bool Answering
        {
            get { return _answering; }
            set { _answering = value; }
        }

        /// <summary>
        /// The version id of the configuration the device holds (bytes 8-23 of a loaded config.bin); a SetRTConfigId
        /// frame sets it too.
        /// </summary>
        public byte[] ConfigId
        {
            get { return _configId; }
            set { _configId = value; }
        }

        public int FramesReceived { get; private set; }

        private void Run()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (!_disposed)
            {
                byte[] request;
                try
                {
                    request = _udp.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                FramesReceived++;
                if (!_answering)
                    continue;
                byte[] reply = Answer(request);
                if (reply != null)
                    _udp.Send(reply, reply.Length, remote);
            }
        }

        /// <summary>
        /// The reply to one frame [device, 0x41, sub-command, payload, CRC16]; null for a frame that
        /// is not for this device, is damaged or carries a command it does not know.
        /// </summary>
        public byte[] Answer(byte[] request)
        {
            if (request.Length < 5 || request[0] != _deviceNum || request[1] != CommandCode || !CRC.CheckCrc(request))
                return null;
            switch (request[2])
            {
                case CheckConnection:
                    return AnswerCheckConnection(request);
                case TimeSync:
                    return AnswerTimeSync(request);
                case SetRTConfigId:
                    Array.Copy(request, 4, _configId, 0, 16);
                    return Frame(request[2], new byte[] { 0 }, 6);
                default:
                    return null;
            }
        }

        private byte[] AnswerCheckConnection(byte[] request)
        {
            // request: flags (1) at 3, session value (4) at 4, reply length (2) at 8, configuration id (16) at 10
            var configId = new byte[16];
            Array.Copy(request, 10, configId, 0, 16);
            bool same = ((IStructuralEquatable)configId).Equals(_configId, System.Collections.StructuralComparisons.StructuralEqualityComparer);
            uint stateFlags = same ? RTConfigEquals : ConfigDiffer;

            var body = new byte[23];
            BitConverter.GetBytes(ProgramVersion).CopyTo(body, 0);       // 3: program version
            BitConverter.GetBytes(0u).CopyTo(body, 4);                   // 7: available features: none
            BitConverter.GetBytes(stateFlags).CopyTo(body, 8);           // 11: state flags
            BitConverter.GetBytes(0u).CopyTo(body, 12);                  // 15: protection answer: not computed
            BitConverter.GetBytes((uint)(DateTime.UtcNow - _started).TotalSeconds).CopyTo(body, 16); // 19: counter
            body[20] = 0;                                                // 23: platform
            BitConverter.GetBytes((ushort)(same ? 0 : 2)).CopyTo(body, 21); // 24: start error: none / no config
            return Frame(CheckConnection, body, 28);
        }

        private byte[] AnswerTimeSync(byte[] request)
        {
            // request: UTC time (8, archive format) at 3, then optional flags (4)
            DateTime given = ArchiveTimeToDateTime(request, 3);
            DateTime previous = DateTime.UtcNow + _clockOffset;
            bool extended = request.Length >= 3 + 8 + 4 + 2;
            uint flags = extended ? BitConverter.ToUInt32(request, 11) : 0;
            if ((flags & OnlyCheckTime) == 0)
                _clockOffset = given - DateTime.UtcNow;
            if (!extended)
                return Frame(TimeSync, new byte[] { 0 }, 6);
            var body = new byte[13];
            BitConverter.GetBytes((int)Math.Round((previous - given).TotalSeconds)).CopyTo(body, 1); // 4: device - computer (s)
            DateTimeToArchiveTime(previous).CopyTo(body, 5);             // 8: previous device time
            return Frame(TimeSync, body, 18);
        }

        private byte[] Frame(byte subCommand, byte[] body, int length)
        {
            var frame = new byte[length];
            frame[0] = _deviceNum;
            frame[1] = CommandCode;
            frame[2] = subCommand;
            Array.Copy(body, 0, frame, 3, Math.Min(body.Length, length - 5));
            var payload = new byte[length - 2];
            Array.Copy(frame, payload, payload.Length);
            byte[] crc = BitConverter.GetBytes(CRC.Calculate(payload));
            frame[length - 2] = crc[0];
            frame[length - 1] = crc[1];
            return frame;
        }

        private static DateTime ArchiveTimeToDateTime(byte[] bytes, int index)
        {
            return new DateTime(bytes[index] + 1900, bytes[index + 1], bytes[index + 2], bytes[index + 3],
                bytes[index + 4], bytes[index + 5], BitConverter.ToInt16(bytes, index + 6), DateTimeKind.Utc);
        }

        private static byte[] DateTimeToArchiveTime(DateTime time)
        {
            var bytes = new byte[8];
            bytes[0] = (byte)(time.Year - 1900);
            bytes[1] = (byte)time.Month;
            bytes[2] = (byte)time.Day;
            bytes[3] = (byte)time.Hour;
            bytes[4] = (byte)time.Minute;
            bytes[5] = (byte)time.Second;
            BitConverter.GetBytes((short)time.Millisecond).CopyTo(bytes, 6);
            return bytes;
        }

        public void Dispose()
        {
            _disposed = true;
            _udp.Close();
        }
    }
}
