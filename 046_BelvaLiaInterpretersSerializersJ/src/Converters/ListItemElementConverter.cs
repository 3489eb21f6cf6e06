/*
 * Write-only converter that writes a ListItemElement as an object with exactly two members, value
 * and text.
 */
using BelvaLia.Interpreters.Core.Elements;
using Newtonsoft.Json;
using System;

namespace BelvaLia.Interpreters.Serializers.Json.Converters
{
    class ListItemElementConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; } //That effectively prevents this converter being used to deserialize
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(ListItemElement));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var v = value as ListItemElement;
            // Property names are written by hand, so they stay lowercase whatever the contract
            // resolver does, and any other ListItemElement member is left out; for example, value
            // 3 with text 'On' becomes {'value': 3, 'text': 'On'}.
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(v.Value);
            writer.WritePropertyName("text");
            writer.WriteValue(v.Text);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
