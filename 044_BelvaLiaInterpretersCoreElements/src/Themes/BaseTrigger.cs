/*
 * Holds a trigger's conditions and actions, both starting as empty lists, and builds a ClientId
 * from the Parent chain.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Themes
{
    public class BaseTrigger : IRenderable
    {
        public IRenderable Parent { get; set; }

        public string Id { get; set; }

        public IList<ICondition> Conditions { get; set; }

        public List<IAction> ApplyActions { get; set; }

        public BaseTrigger()
        {
            this.Conditions = new List<ICondition>();
            this.ApplyActions = new List<IAction>();
        }

        public string ClientId
        {
            get
            {
                return GetClientId();
            }
        }

        /// <summary>
        /// Joins Parent.ClientId and Id with an underscore, so Parent "panel" and Id "t1" give
        /// "panel_t1". With no Parent the result is Id alone. An empty Id gives an empty string
        /// even when a Parent exists.
        /// </summary>
        protected virtual string GetClientId()
        {
            if (!string.IsNullOrEmpty(this.Id))
            {
                if (Parent != null)
                {
                    return string.Format("{0}_{1}", Parent.ClientId, Id);
                }
                else
                {
                    return Id;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
