using System;
using System.IO;
using System.Text;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Saved bytes in the forms they are kept and read in: the bytes themselves, a hex string
    /// (two digits a byte) and a stream over them.
    /// </summary>
    public class StreamHolder
    {
        private readonly byte[] _data;

        public StreamHolder(byte[] data)
        {
            _data = data ?? new byte[0];
        }

        public StreamHolder(string hexString)
        {
            hexString = hexString ?? string.Empty;
            _data = new byte[hexString.Length / 2];
            for (int i = 0; i < _data.Length; i++)
                _data[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        }

        public byte[] Data
        {
            get { return _data; }
        }

        public string HexString
        {
            get
            {
                var result = new StringBuilder(_data.Length * 2);
                foreach (var b in _data)
                    result.Append(b.ToString("X2"));
                return result.ToString();
            }
        }

        public Stream Stream
        {
            get { return new MemoryStream(_data, false); }
        }
    }
}
