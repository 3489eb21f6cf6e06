/*
 * Write-only Json.NET converter that replaces a CustomHashConvertationUsage with the object
 * ConvertationSerializer.SerializeUsage builds for it.
 */
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Connections;
using Newtonsoft.Json;
using System;
namespace BelvaLia.Interpreters.Serializers.Json.Converters
{
    class CustomHashConvertationUsageConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(CustomHashConvertationUsage));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var usage = ConvertationSerializer.SerializeUsage(value as CustomHashConvertationUsage);
            // Serializing through the passed-in serializer keeps its contract resolver and
            // settings, so the members of the substitute object are converted the same way as the
            // rest of the document.
            serializer.Serialize(writer, usage);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
