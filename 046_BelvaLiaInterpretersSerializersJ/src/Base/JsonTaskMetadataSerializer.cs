/*
 * Writes one controller task as an indented JSON object holding its name, type, interval,
 * output-parameter paths and per-component variable metadata. The component metadata is first
 * built into a nested dictionary and is then serialized together with the rest of the task in one
 * call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonTaskMetadataSerializer
    {
        public static void Serialize(ControllerTask controllerTask, StreamWriter writer)
        {
            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);

            var serializer = new JsonSerializer
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };

            var componentsMetadata = new Dictionary<string, object>();

            foreach (var childMetadata in controllerTask.Metadata)
            {
                // Keyed by component name, each entry maps a variable name to its serialized
                // metadata; Dictionary.Add and ToDictionary throw on a repeated component or
                // variable name.
                componentsMetadata.Add(childMetadata.Name, childMetadata.VarMetadata.ToDictionary(p => p.Name,
                                                               p => SerializeHelper.SerializeFBPropMetadata(p)));
            }

            var taskModel = new
            {
                controllerTask.Name,
                controllerTask.TaskType,

                // для сериализации таймера задачи
                controllerTask.Interval,

                controllerTask.FBOutParamsPaths,

                FBMetadata = componentsMetadata
            };

            serializer.Serialize(jsonWriter, taskModel);
        }

        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            // Strings and property names are written with single quotes and four-space
            // indentation, so the output is not strict JSON.
            writer.QuoteChar = '\'';
        }
    }
}
