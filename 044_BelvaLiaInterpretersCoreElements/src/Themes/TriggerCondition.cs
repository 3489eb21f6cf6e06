/*
 * Describes one condition of a trigger: two ComplexValue sides, a ConditionType and a Comparer
 * string, plus nested Conditions and a collection of connections. The constructor creates the last
 * two empty. Its ClientId follows the same rule as BaseTrigger's and uses Parent, not Trigger.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Themes
{
    public class TriggerCondition : ICondition, IConnectionHolder, IRenderable
    {
        public string Id { get; set; }

        public IList<ICondition> Conditions { get; set; }

        public IRenderable Parent { get; set; }

        public IRenderable Trigger { get; set; }

        public string ClientId
        {
            get
            {
                return GetClientId();
            }
        }

        /// <summary>
        /// Example: Parent "panel_t1" with Id "c1" gives "panel_t1_c1". An empty Id gives an empty
        /// string whatever the Parent.
        /// </summary>
        private string GetClientId()
        {
            if (!string.IsNullOrEmpty(Id))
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

        public ComplexValue CompareWith { get; set; }

        public ComplexValue Operand { get; set; }

        public ConditionType ConditionType { get; set; }

        public string Comparer { get; set; }

        public TriggerCondition()
        {
            this.Conditions = new List<ICondition>();
            this.Connections = new RenderableCollection<IConnection>();
        }

        public RenderableCollection<IConnection> Connections
        {
            get;
            set;
        }
    }
}
