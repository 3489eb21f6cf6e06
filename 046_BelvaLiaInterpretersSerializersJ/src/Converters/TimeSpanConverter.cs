/*
 * Write-only converter that writes a TimeSpan as its total number of milliseconds, fractions
 * included.
 */
using System;
using Newtonsoft.Json;

namespace BelvaLia.Interpreters.Serializers.Json.Converters
{
    class TimeSpanConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return false; } //That effectively prevents this converter being used to deserialize
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(TimeSpan));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A boxed TimeSpan unboxes to TimeSpan?, so Value reads it back; 1.5 seconds is
            // written as 1500 and 250 microseconds as 0.25.
            writer.WriteValue((value as TimeSpan?).Value.TotalMilliseconds);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
