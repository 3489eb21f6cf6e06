/*
 * Action that groups several GetParameterValueAction items with one callback action. The list is
 * created in the constructor and has no setter, so callers add to it in place.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class GetParametersValuesQueueAction : Action
    {
        private IList<GetParameterValueAction> parameters;

        public GetParametersValuesQueueAction()
        {
            this.parameters = new List<GetParameterValueAction>();
        }

        public override string Type
        {
            get { return "GetParametersValuesQueueAction"; }
        }

        public IAction Callback { get; set; }

        public IList<GetParameterValueAction> Parameters
        {
            get { return this.parameters; }
        }
    }
}
