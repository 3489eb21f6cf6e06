/*
 * Groups server variables by data source and then by item id, and writes them as a nested JSON
 * object whose inner entries come from SerializeHelper.SerializeVariable.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonProjectServerVariablesSerializer
    {
        public static void Serialize(IList<ServerVariableElement> serverVariables, StreamWriter writer)
        {
            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);

            var jsonSerializer = new JsonSerializer()
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            // Outer keys are data source ids and inner keys are item ids, which Json.NET writes as
            // property-name strings; for example, a variable in source 'ds1' with item 5 ends up
            // at {'ds1': {'5': ...}}.
            var variables = new Dictionary<string, Dictionary<long, object>>();
            foreach (var serverVariable in serverVariables)
            {
                if (!variables.ContainsKey(serverVariable.DataSourceId))
                    variables.Add(serverVariable.DataSourceId, new Dictionary<long, object>());
                // For a repeated pair of data source and item id only the first variable is kept;
                // later ones are skipped without being serialized and without an error.
                if (!variables[serverVariable.DataSourceId].ContainsKey(serverVariable.ItemId))
                    variables[serverVariable.DataSourceId].Add(serverVariable.ItemId,
                        SerializeHelper.SerializeVariable(serverVariable));
            }
            jsonSerializer.Serialize(jsonWriter, variables);
        }

        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            writer.QuoteChar = '\'';
        }
    }
}
