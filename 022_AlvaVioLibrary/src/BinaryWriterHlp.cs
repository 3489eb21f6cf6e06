/*
 * Writes primitive values, enums and strings to a BinaryWriter in a compact form. Strings are
 * stored as a two-byte length, then the encoded bytes, then an optional trailing zero.
 * WriteValueType dispatches on the runtime type, and StringToArray builds the string form.
 * WriteArrayOfValueTypes and Write walk arrays item by item without writing any count. The default
 * encoding is code page 866 unless a constructor supplies another.
 */
#region

using System.IO;
using System.Text;

#endregion

#pragma warning disable 1591

namespace AlvaVio.Library
{
    public class BinaryWriterHlp
    {
        private readonly Encoding _encoding;
        private BinaryWriter _writer;

        public BinaryWriterHlp(BinaryWriter writer)
        {
            _writer = writer;
            _encoding = Encoding.GetEncoding(866);
        }

        public BinaryWriterHlp(BinaryWriter writer, Encoding encoding)
        {
            _writer = writer;
            _encoding = encoding;
        }

        #region Свойства

        public BinaryWriter BinaryWriter
        {
            get { return _writer; }
        }

        /// <summary>
        /// Кодировка строк.
        /// </summary>
        public Encoding Encoding
        {
            get { return _encoding; }
        }

        #endregion

        #region Методы

        public void WriteValueType(object valueOfValueType)
        {
            var  type = valueOfValueType.GetType();
            if (type.IsEnum)
            {
                // An enum is converted to its underlying integer type and written with that type's
                // width; a byte-based enum takes one byte.
                type = System.Enum.GetUnderlyingType(type);
                valueOfValueType = System.Convert.ChangeType(valueOfValueType, type);
            }

            if (type == typeof (bool))
            {
                _writer.Write((bool) valueOfValueType);
                return;
            }
            if (type == typeof (byte))
            {
                _writer.Write((byte) valueOfValueType);
                return;
            }
            if (type == typeof (char))
            {
                _writer.Write((char) valueOfValueType);
                return;
            }
            if (type == typeof (decimal))
            {
                _writer.Write((decimal) valueOfValueType);
                return;
            }
            if (type == typeof (double))
            {
                _writer.Write((double) valueOfValueType);
                return;
            }
            if (type == typeof (short))
            {
                _writer.Write((short) valueOfValueType);
                return;
            }
            if (type == typeof (int))
            {
                _writer.Write((int) valueOfValueType);
                return;
            }
            if (type == typeof (long))
            {
                _writer.Write((long) valueOfValueType);
                return;
            }
            if (type == typeof (sbyte))
            {
                _writer.Write((sbyte) valueOfValueType);
                return;
            }
            if (type == typeof (float))
            {
                _writer.Write((float) valueOfValueType);
                return;
            }
            if (type == typeof (string))
            {
                // Strings written through this path always get the trailing zero and use the
                // helper's encoding.
                var value = StringToArray((string)valueOfValueType, _encoding, true);
                _writer.Write(value);
                return;
            }
            if (type == typeof (ushort))
            {
                _writer.Write((ushort) valueOfValueType);
                return;
            }
            if (type == typeof (uint))
            {
                _writer.Write((uint) valueOfValueType);
                return;
            }
            if (type == typeof (ulong))
            {
                // A value of any type not matched above, such as DateTime, writes nothing.
                _writer.Write((ulong) valueOfValueType);
            }
        }

        public static byte[] StringToArray(string value, Encoding encoding = null, bool appendNull = true)
        {
            // Null and empty both give two zero bytes: a zero length with no terminator, even when
            // appendNull is set.
            if (string.IsNullOrEmpty(value))
                return new byte[2];

            if (encoding == null)
                encoding = Encoding.GetEncoding(866);
            var length = encoding.GetByteCount(value);
            if (appendNull)
                length++;

            // Example: abc with appendNull gives length 3+1=4 and the six bytes 4, 0, a, b, c, 0.
            var res = new byte[length + 2];
            var lengthBytes = System.BitConverter.GetBytes(length);
            // Takes the first two bytes of BitConverter's output, which on a little-endian machine
            // are the low 16 bits; a length above 65535 keeps only those bits.
            System.Array.Copy(lengthBytes, res, 2);
            encoding.GetBytes(value, 0, value.Length, res, 2);
            if (appendNull)
                res[length + 1] = 0;

            return res;
        }

        public void WriteArrayOfValueTypes(object someValue, System.Type propertyType)
        {
            if (propertyType.IsArray)
            {
                // A null array writes nothing.
                if (someValue != null)
                {
                    var enumerable = (System.Collections.IEnumerable)someValue;
                    foreach (var item in enumerable)
                    {
                        WriteValueType(item);
                    }
                }
                // Запись длины в массиве не пишется, используется cp.number записи
            }
            else
            {
                if (someValue == null)
                {
                    // A null scalar is replaced by an empty string or the type's default value, so
                    // a null int writes four zero bytes and a null string writes two.
                    if (propertyType == typeof(string))
                        someValue = string.Empty;
                    else
                    if (propertyType.IsValueType)
                        someValue = System.Activator.CreateInstance(propertyType);
                }
                WriteValueType(someValue);
            }
        }

        /// <summary>
        /// Writes value to writer: a string as StringToArray bytes, an array item by item with no
        /// count, any other value as WriteValueType does.
        /// </summary>
        public void Write(BinaryWriter writer, object value, bool appendNull)
        {
            Write(writer, value, null, appendNull);
        }

        /// <summary>
        /// Same as Write(writer, value, appendNull); strings use encoding (null - this helper's
        /// encoding).
        /// </summary>
        public void Write(BinaryWriter writer, object value, Encoding encoding, bool appendNull)
        {
            if (value == null)
                return;
            var text = value as string;
            if (text != null)
            {
                // Here the caller chooses appendNull and the encoding, unlike in WriteValueType.
                writer.Write(StringToArray(text, encoding ?? _encoding, appendNull));
                return;
            }
            var array = value as System.Array;
            if (array != null)
            {
                // Nested arrays are flattened, and every element is written with the same
                // settings.
                foreach (var item in array)
                    Write(writer, item, encoding, appendNull);
                return;
            }
            // WriteValueType always targets the wrapped writer, so a different writer gets a
            // temporary helper over it.
            if (writer == _writer)
                WriteValueType(value);
            else
                new BinaryWriterHlp(writer, _encoding).WriteValueType(value);
        }

        #endregion
    }
}
