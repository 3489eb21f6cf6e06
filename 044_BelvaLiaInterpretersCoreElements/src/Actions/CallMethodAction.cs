/*
 * Action of type CallMethod that names a method on a renderable container and has its own
 * parameter list.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class CallMethodAction : Action
    {
        public override string Type
        {
            get { return "CallMethod"; }
        }

        public IRenderable MethodContainer { get; set; }
        public string MethodName { get; set; }
        /// <summary>
        /// This list is separate from the inherited Action.Parameters, so code holding the object
        /// as Action reads the base list instead.
        /// </summary>
        public IList<ComplexParameter> Parameters { get; set; }

        public CallMethodAction()
        {
            Parameters = new List<ComplexParameter>();
        }
    }
}
