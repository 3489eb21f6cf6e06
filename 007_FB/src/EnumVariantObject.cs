using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace FB
{
    /// <summary>
    /// Перечислитель значений для COM-клиентов (IEnumVARIANT) над массивом.
    /// </summary>
    [ComVisible(true)]
    public class EnumVariantObject : IEnumVARIANT, IEnumerable
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        private readonly object[] _items;
        private int _position;

        public EnumVariantObject(object[] items)
        {
            _items = items;
        }

        public int Next(int celt, object[] rgVar, IntPtr pceltFetched)
        {
            int fetched = 0;
            while (fetched < celt && _position < _items.Length)
                rgVar[fetched++] = _items[_position++];
            if (pceltFetched != IntPtr.Zero)
                Marshal.WriteInt32(pceltFetched, fetched);
            return fetched == celt ? S_OK : S_FALSE;
        }

        public int Skip(int celt)
        {
            _position = Math.Min(_items.Length, _position + celt);
            return _position < _items.Length ? S_OK : S_FALSE;
        }

        public int Reset()
        {
            _position = 0;
            return S_OK;
        }

        public IEnumVARIANT Clone()
        {
            return new EnumVariantObject(_items) { _position = _position };
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
