/*
 * ConnectionBase subtype that adds nothing beyond passing the id up to the base.
 */
namespace BelvaLia.Interpreters.Core.Elements.Connection
{
    public class SchemeConnection : ConnectionBase
    {
        public SchemeConnection(int connectionId)
            : base(connectionId)
        {
        }
    }
}
