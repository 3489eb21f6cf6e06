/*
 * Alert action holding its message as a ComplexValue, which may carry a typed value and connection
 * ids.
 */
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class AlertAction : Action
    {
        public ComplexValue Text { get; set; }

        public override string Type
        {
            get { return "Alert"; }
        }
    }
}
