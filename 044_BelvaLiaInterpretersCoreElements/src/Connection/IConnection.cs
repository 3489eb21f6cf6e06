/*
 * A renderable link from a Source endpoint to a Target endpoint that carries an Operation, a list
 * of conversions and a one-time flag.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;

namespace BelvaLia.Interpreters.Core.Elements.Connection
{
    public interface IConnection : IRenderable
    {
        Operation Operation { get; set; }
        ConnectionEndpoint Source { get; set; }
        ConnectionEndpoint Target { get; set; }
        /// <summary>
        /// ConnectionId is a read-only int, separate from the settable string Id inherited from
        /// IRenderable.
        /// </summary>
        int ConnectionId { get; }

        IList<CustomHashConvertationUsage> Convertations { get; set; }
        bool OneTime { get; set; }

        void ChangeDirection();
    }
}
