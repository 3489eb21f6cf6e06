// Stand-in for IEDExplorer (not served): RFC 1006 (TPKT) framing of the requests and answers between the worker and
// an IED; the payload is a UTF-8 text line list. Built into the stand-in IED too.
using System;
using System.IO;
using System.Text;

namespace IEDExplorer
{
    internal static class Tpkt
    {
        public static void Write(Stream stream, string[] lines)
        {
            var payload = Encoding.UTF8.GetBytes(string.Join("\n", lines));
            var length = payload.Length + 4;
            if (length > ushort.MaxValue)
                throw new InvalidDataException("TPKT frame too long");
            var frame = new byte[length];
            frame[0] = 3;
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null when the peer has closed the connection.</summary>
        public static string[] Read(Stream stream)
        {
            var header = ReadExactly(stream, 4);
            if (header == null)
                return null;
            if (header[0] != 3)
                throw new InvalidDataException("not a TPKT frame");
            var payload = ReadExactly(stream, ((header[2] << 8) | header[3]) - 4);
            if (payload == null)
                throw new EndOfStreamException();
            return payload.Length == 0 ? new string[0] : Encoding.UTF8.GetString(payload).Split('\n');
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return read == 0 ? null : throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }
    }
}
