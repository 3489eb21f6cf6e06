/*
 * Builds a dictionary from each connection's id to the object
 * ConnectionSerializer.SerializeConnection returns, then writes it with Json.NET through
 * PropertyConverterContractResolver.
 */
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Serializers.Json.Converters;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Connections;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    /// <summary>
    /// Writes connections as one object keyed by each connection's ConnectionId.
    /// </summary>
    public class JsonProjectConnectionsSerializer
    {
        public static void Serialize(IList<IConnection> connections, StreamWriter writer)
        {
            var jsonWriter = new JsonTextWriter(writer);
            SetupJsonWriter(jsonWriter);
            // ReferenceLoopHandling.Ignore skips a property that points back to an object already
            // being written, instead of throwing on the loop.
            var jsonSerializer = new JsonSerializer()
            {
                ContractResolver = new PropertyConverterContractResolver(),
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            // ToDictionary throws ArgumentException on a repeated ConnectionId, and then nothing is
            // written.
            jsonSerializer.Serialize(jsonWriter, connections.ToDictionary(x => x.ConnectionId, x => ConnectionSerializer.SerializeConnection(x)));
        }

        /// <summary>
        /// Uses four spaces per level and single quotes around names and strings; single quotes are
        /// outside the JSON standard, so whatever reads this output must accept them, as Json.NET's
        /// reader does.
        /// </summary>
        private static void SetupJsonWriter(JsonTextWriter writer)
        {
            writer.Indentation = 4;
            writer.IndentChar = ' ';
            writer.QuoteChar = '\'';
        }
    }
}
