/*
 * Abstract base for interpreter actions. Each subclass supplies a fixed Type string. This class
 * holds the id, parent link, role, parameter list and connection collection shared by all of them,
 * and starts both collections empty rather than null.
 */
using BelvaLia.Interpreters.Core.Elements.Connection;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public abstract class Action : IAction
    {
        #region IAction Members

        public abstract string Type { get; }

        #endregion

        #region IRenderable Members

        public string Id { get; set; }

        public string ClientId
        {
            get { return GetClientId(); }
        }

        public IRenderable Parent { get; set; }

        #endregion

        #region IConnectionHolder Members

        public RenderableCollection<IConnection> Connections { get; set; }

        #endregion

        public Action()
        {
            Parameters = new List<ComplexParameter>();
            Connections = new RenderableCollection<IConnection>();
        }

        /// <summary>
        /// Builds the client id by prefixing the parent's client id and an underscore. For example,
        /// parent "page1" and Id "btn" give "page1_btn". An empty Id yields an empty string even
        /// when a parent exists.
        /// </summary>
        protected virtual string GetClientId()
        {
            if (string.IsNullOrEmpty(Id) == false)
            {
                if (Parent != null)
                    return string.Format("{0}_{1}", Parent.ClientId, Id);
                else
                    return Id;
            }
            return string.Empty;
        }

        #region IParametersHolder Members

        public string Role { get; set; }

        public IList<ComplexParameter> Parameters { get; set; }

        #endregion
    }
}
