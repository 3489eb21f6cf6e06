/*
 * Turns an object graph into a byte array with BinaryFormatter and turns it back again. Both
 * directions use FormatterAssemblyStyle.Simple, so deserialization does not need an exact assembly
 * version match.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;


namespace AlvaVio.Library.Persistence
{
    public class BinarySerializerHlp
    {
        #region Serialization and Deserialization
        public static byte[] SerializeObject(object obj)
        {
            var ms = new MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
            formatter.Serialize(ms, obj);

            ms.Position = 0L;
            return ms.ToArray();
        }

        public static object DeserializeObject(byte[] packet)
        {
            var formatter = new BinaryFormatter();
            formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;

            // Wraps packet as a read-only stream. A null packet throws from the MemoryStream
            // constructor.
            var ms = new MemoryStream(packet, false);
            return formatter.Deserialize(ms);
        }

        #endregion
    }
}
