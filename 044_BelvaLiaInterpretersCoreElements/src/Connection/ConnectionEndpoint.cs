/*
 * One end of a connection: a data source, a context, a connection type and a property path.
 */
namespace BelvaLia.Interpreters.Core.Elements.Connection
{
    public class ConnectionEndpoint
    {
        public IRenderable DataSource { get; set; }
        public ConnectionType Type { get; set; }

        public IRenderable Context { get; set; }

        public string PropertyPath { get; set; }
    }
}
