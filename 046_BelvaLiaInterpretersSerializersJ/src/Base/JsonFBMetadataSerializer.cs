/*
 * Writes function block metadata as one JSON object keyed by block name. Each value is an object
 * keyed by variable name, whose entries come from SerializeHelper.SerializeFBPropMetadata.
 * Serialization runs through PropertyConverterContractResolver, so enums, TimeSpan values and list
 * items inside the metadata use the custom converters.
 */
using BelvaLia.Interpreters.Core.Elements.Tasks;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonFBMetadataSerializer
    {
        public static void Serialize(IList<FunctionBlockMetadata> fbMetadata, StreamWriter writer)
        {
            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);
            var jsonSerializer = new JsonSerializer()
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            
            var metadata = new Dictionary<string, object>();
            // Dictionary.Add throws ArgumentException on a repeated block name, and ToDictionary
            // does the same on a repeated variable name within one block; either way nothing is
            // written.
            foreach (var def in fbMetadata)
            {
                metadata.Add(def.Name, def.VarMetadata.ToDictionary(p => p.Name, p => SerializeHelper.SerializeFBPropMetadata(p)));
            }

            jsonSerializer.Serialize(jsonWriter, metadata);
        }

        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            writer.QuoteChar = '\'';
        }
    }
}
