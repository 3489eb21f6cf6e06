using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// JSON (Newtonsoft.Json) в строки и в байты UTF-8 для обмена с контроллером.
    /// </summary>
    public static class JsonSerializerHlp
    {
        public static string WriteToString(object value, bool indented = true, bool includeNullValues = true)
        {
            var settings = new JsonSerializerSettings
            {
                Formatting = indented ? Formatting.Indented : Formatting.None,
                NullValueHandling = includeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore
            };
            return JsonConvert.SerializeObject(value, settings);
        }

        public static T ReadFromString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Текст в UTF-8 с завершающим нулевым байтом.
        /// </summary>
        public static byte[] WriteToArray(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            Array.Resize(ref bytes, bytes.Length + 1);
            return bytes;
        }

        /// <summary>
        /// Объект из JSON в UTF-8, начиная с offset, до нулевого байта или конца массива;
        /// байты после JSON-значения не читаются.
        /// </summary>
        public static T ReadFromArray<T>(byte[] data, int offset)
        {
            var end = Array.IndexOf(data, (byte) 0, offset);
            var text = Encoding.UTF8.GetString(data, offset, (end < 0 ? data.Length : end) - offset);
            using (var reader = new JsonTextReader(new StringReader(text)))
                return JsonSerializer.CreateDefault().Deserialize<T>(reader);
        }
    }
}
