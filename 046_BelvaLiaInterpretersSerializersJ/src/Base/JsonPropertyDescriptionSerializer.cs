/*
 * Writes a list of property descriptions as a JSON object wrapped in a define([], ...) call, so
 * the output is a module whose body is that object. Each description is keyed by its STType, and
 * its Data comes from a serializer chosen by the description's runtime type.
 */
using System.Collections.Generic;
using System.IO;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public class JsonPropertyDescriptionSerializer
    {
        public static void Serialize(IList<IPropertyDescription> types, StreamWriter writer)
        {
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                SerializeHelper.SetupJsonWriter(jsonWriter);

                WriteTypeFileStart(writer);

                var serializer = new JsonSerializer
                {
                    ContractResolver = new PropertyConverterContractResolver(),
                    Formatting = Formatting.Indented,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };

                var model = new Dictionary<string, object>();

                foreach (var type in types)
                {
                    // Only the first description with a given STType is kept and later ones are
                    // skipped, so two descriptions with STType "X" give a single "X" entry.
                    if (!model.ContainsKey(type.STType))
                    {
                        model.Add(type.STType, new
                        {
                            Data = TypeDescriptionSerializerFactory.GetByType(type.GetType()).Serialize(type),
                            Type = type.Type
                        });
                    }
                }

                serializer.Serialize(jsonWriter, model);

                // This closes the call opened before the object; the prefix, JSON and suffix all
                // go through the same underlying writer in that order.
                WriteTypeFileEnd(writer);
            }
        }

        private static void WriteTypeFileStart(StreamWriter wr)
        {
            wr.Write("define([], ");
        }

        private static void WriteTypeFileEnd(StreamWriter wr)
        {
            wr.Write(")");
        }
    }
}
