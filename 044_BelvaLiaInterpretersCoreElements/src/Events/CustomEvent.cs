/*
 * Event whose type string is given at construction instead of being fixed by a subclass.
 */
namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public class CustomEvent : EventBase
    {
        private string type;

        public CustomEvent(string type)
        {
            this.type = type;
        }

        public override string Type
        {
            get { return this.type; }
        }
    }
}
