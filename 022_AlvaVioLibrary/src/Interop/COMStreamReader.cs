using System.IO;
using System.Text;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// Reads values written by COM into a stream (clipboard or drag-and-drop data): a BSTR is a
    /// 4-byte length in bytes followed by that many bytes of UTF-16 text.
    /// </summary>
    public class COMStreamReader
    {
        private readonly BinaryReader _reader;

        public COMStreamReader(Stream stream)
        {
            _reader = new BinaryReader(stream, Encoding.Unicode);
        }

        public string ReadBSTR()
        {
            int length = _reader.ReadInt32();
            var bytes = _reader.ReadBytes(length);
            return Encoding.Unicode.GetString(bytes);
        }
    }
}
