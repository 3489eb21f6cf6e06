/*
 * Connection between a source and a target endpoint, with an operation, a conversion list and a
 * numeric id fixed at construction. Its client id nests under the parent's client id the same way
 * actions do.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;

namespace BelvaLia.Interpreters.Core.Elements.Connection
{
    public class ConnectionBase : IConnection
    {
        /// <summary>
        /// Creates empty endpoints and an empty conversion list, so Source, Target and
        /// Convertations all start non-null.
        /// </summary>
        public ConnectionBase(int connectionId)
        {
            Convertations = new List<CustomHashConvertationUsage>();
            Source = new ConnectionEndpoint();
            Target = new ConnectionEndpoint();
            ConnectionId = connectionId;
        }

        public IList<CustomHashConvertationUsage> Convertations { get; set; }
        public Operation Operation { get; set; }

        public virtual ConnectionEndpoint Source { get; set; }
        public virtual ConnectionEndpoint Target { get; set; }

        public bool UpdateType { get; set; }

        public int ConnectionId { get; private set; }

        #region IRenderable

        public string Id { get; set; }

        public IRenderable Parent { get; set; }

        public bool OneTime { get; set; }

        public string ClientId
        {
            get { return GetClientId(); }
        }

        /// <summary>
        /// Parent "p" and Id "c" give "p_c"; an empty Id gives an empty string regardless of
        /// Parent.
        /// </summary>
        protected virtual string GetClientId()
        {
            if (!string.IsNullOrEmpty(Id))
            {
                if (Parent != null)
                    return string.Format("{0}_{1}", Parent.ClientId, Id);
                return Id;
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Swaps the Source and Target references, leaving the endpoint objects themselves
        /// unchanged; calling it twice restores the original direction.
        /// </summary>
        public void ChangeDirection()
        {
            ConnectionEndpoint tmp = new ConnectionEndpoint();
            tmp = Target;
            Target = Source;
            Source = tmp;
        }
    }
}
