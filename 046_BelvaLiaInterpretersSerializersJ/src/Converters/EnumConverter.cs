/*
 * Write-only converter that writes an enum value as the string HtmlValueConverter.GetString
 * returns for it.
 */
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using Newtonsoft.Json;
using System;

namespace BelvaLia.Interpreters.Serializers.Json.Converters
{
    class EnumConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; } //That effectively prevents this converter being used to deserialize
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches only the System.Enum type itself; concrete enum types get this converter
            // from PropertyConverterContractResolver, which sets it on their contracts, and
            // Json.NET uses a contract converter without calling CanConvert.
            return (objectType == typeof(Enum));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(HtmlValueConverter.GetString(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
