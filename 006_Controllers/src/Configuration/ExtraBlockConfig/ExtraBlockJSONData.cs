/*
 * Base for values that write themselves into ExtraBlockData as JSON. The runtime object is
 * serialized with Newtonsoft.Json, leaving out null and default-valued members and writing dates
 * through JavaScriptDateTimeConverter. The result is emitted as an int 0 followed by the JSON
 * string.
 */
using AlvaVio.Library;
using Newtonsoft.Json;
using System.IO;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockJSONData : IExtraBlockData
    {
        public void Write(BinaryWriterHlp writerHlp, BinaryWriter w)
        {
            var serializer = new JsonSerializer();
            serializer.Converters.Add(new Newtonsoft.Json.Converters.JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.DefaultValueHandling = DefaultValueHandling.Ignore;
            var sw = new StringWriter();
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, this);
            }
            string data = sw.ToString();
            w.Write((int)0); //VersionID
            writerHlp.Write(w, data, true);
        }
    }
}
