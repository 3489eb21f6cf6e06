using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SoltaRio.Tools
{
    /// <summary>
    /// Small helpers of the service
    /// </summary>
    public static class SoltaRioTools
    {
        /// <summary>
        /// Commands to the controller runtime (mplc) over its UDP port on this machine
        /// </summary>
        public static class UdpTool
        {
            /// <summary>
            /// UDP port of controller instance 0; instance N listens on BasePort + N
            /// </summary>
            public const int BasePort = 30550;

            /// <summary>
            /// Sends the quit command (seven command bytes with byte 3 = 1, then the CRC-16 low byte
            /// first) to the instance; the controller then exits by itself.
            /// </summary>
            public static void UdpStop(int instanceNumber)
            {
                var data = new byte[] { 0x01, (byte)'A', 0x3C, 0x01, 0x00, 0x00, 0x00 };
                data = data.Concat(BitConverter.GetBytes(Crc16(data))).ToArray();
                using (var udpClient = new UdpClient())
                {
                    udpClient.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, BasePort + instanceNumber));
                }
            }

            /// <summary>
            /// CRC-16 (polynomial 0xA001 reflected, start 0xFFFF), as the controller checks it
            /// </summary>
            private static ushort Crc16(byte[] message)
            {
                uint crc = 0xFFFF;
                foreach (var b in message)
                {
                    crc ^= b;
                    for (var i = 0; i < 8; i++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
                return (ushort)crc;
            }
        }
    }
}
