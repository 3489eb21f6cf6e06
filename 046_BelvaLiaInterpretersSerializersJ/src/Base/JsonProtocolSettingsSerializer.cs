/*
 * Writes protocol settings as a JSON object keyed by each setting's Id. Each entry holds the Id
 * again, the ProtocolType, and a Parameters object mapping Role to ComplexValue.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BelvaLia.Interpreters.Core.Elements.Protocol;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonProtocolSettingsSerializer
    {
        public static void Serialize(IEnumerable<ProtocolSettings> settings, StreamWriter writer)
        {

            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);
            var jsonSerializer = new JsonSerializer()
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            var protocolSettings = new Dictionary<string, object>();
            foreach (var s in settings)
            {
                // A repeated Id makes Add throw, and a repeated Role within one setting makes
                // ToDictionary throw; both happen before Serialize, so an error leaves the stream
                // unwritten.
                protocolSettings.Add(s.Id, new { s.Id, s.ProtocolType, Parameters = s.Parameters.ToDictionary(p => p.Role, p => p.ComplexValue)});
            }

            jsonSerializer.Serialize(jsonWriter, protocolSettings);
        }

        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            writer.QuoteChar = '\'';
        }
    }
}
