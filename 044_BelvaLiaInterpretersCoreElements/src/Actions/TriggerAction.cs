/*
 * Action that wraps another executable action for an element. Its Priority is always High and has
 * no setter.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class TriggerAction : Action, IPriorityAction
    {
        public IAction Executable { get; set; }

        public IElement Element { get; set; }

        public override string Type
        {
            get { return "TriggerAction"; }
        }

        public Priority Priority
        {
            get { return Priority.High;}
        }
    }
}
