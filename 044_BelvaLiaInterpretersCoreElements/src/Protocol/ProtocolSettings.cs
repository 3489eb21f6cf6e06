/*
 * Protocol settings holding a protocol type string and a parameter list. Its ClientId is always
 * empty, and Connections, unlike Parameters, starts null.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Connection;

namespace BelvaLia.Interpreters.Core.Elements.Protocol
{
    public class ProtocolSettings : IParametersHolder
    {
        public ProtocolSettings()
        {
            Parameters = new List<ComplexParameter>();
        }

        public string ProtocolType { get; set; }

        public string Id { get; set; }

        public IList<ComplexParameter> Parameters { get; set; }

        public RenderableCollection<IConnection> Connections { get; set; }

        public string ClientId
        {
            get { return string.Empty; }
        }

        public IRenderable Parent { get; set; }
    }
}
