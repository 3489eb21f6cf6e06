/*
 * Action of type CallEvent that names an event by role on a renderable container.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class CallEventAction : Action
    {
        public override string Type
        {
            get { return "CallEvent"; }
        }

        public IRenderable EventContainer { get; set; }

        public string EventRole { get; set; }
    }
}
