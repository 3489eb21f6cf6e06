/*
 * Writes a renderable as a script module. It writes a fixed prefix, then the object from
 * SerializeInternal as indented JSON, then a fixed suffix that passes that object to ControlType
 * and returns the result.
 */
using System.IO;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using Newtonsoft.Json;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal abstract class JsonRenderableSerializerBase : IJsonSerializer
    {
        public void Serialize(IRenderable element, StreamWriter writer)
        {
            using (JsonTextWriter jsonWriter = new JsonTextWriter(writer))
            {
                SerializeHelper.SetupJsonWriter(jsonWriter);

                // The prefix goes straight to the StreamWriter that the JSON writer wraps, so it
                // must be written before serialization starts, and the suffix after it.
                WriteTypeFileStart(writer);

                new JsonSerializer
                    {
                        // Reference loops in the object graph are skipped instead of raising an
                        // error.
                        Formatting = Formatting.Indented,
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        ContractResolver = new Converters.PropertyConverterContractResolver()
                    }.Serialize(jsonWriter, SerializeInternal(element));

                WriteTypeFileEnd(writer);
            }
        }

        void WriteTypeFileStart(StreamWriter wr)
        {
            wr.Write("define(['base/ControlType'], function (ControlType) {\r\n            var settings = ");
        }

        void WriteTypeFileEnd(StreamWriter wr)
        {
            wr.Write(";\r\nvar type = new ControlType(settings);\r\nreturn type;\r\n});");
        }

        protected abstract object SerializeInternal(IRenderable element);
    }
}
