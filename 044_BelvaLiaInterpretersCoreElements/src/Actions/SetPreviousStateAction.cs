/*
 * Action of type SetPreviousStateAction that names a target element and one of its properties by
 * name.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class SetPreviousStateAction : Action
    {
        public IElement Target { get; set; }

        public string PropertyName { get; set; }

        public override string Type
        {
            get { return "SetPreviousStateAction"; }
        }
    }
}
