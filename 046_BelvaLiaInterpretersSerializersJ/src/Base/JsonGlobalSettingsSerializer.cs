/*
 * Writes global settings as one JSON object that maps each parameter's Role to its ComplexValue,
 * with single-quoted, four-space-indented output.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonGlobalSettingsSerializer
    {
        public static void Serialize(IList<ComplexParameter> list, StreamWriter writer)
        {
            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);
            var jsonSerializer = new JsonSerializer()
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };

            // The invariant-culture comparer is case-sensitive, so roles 'Speed' and 'speed'
            // become two keys, while two parameters with the same Role make ToDictionary throw
            // ArgumentException before anything is written.
            jsonSerializer.Serialize(jsonWriter, list.ToDictionary(x => x.Role, x => x.ComplexValue, StringComparer.InvariantCulture));
        }

        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            writer.QuoteChar = '\'';
        }
    }
}
