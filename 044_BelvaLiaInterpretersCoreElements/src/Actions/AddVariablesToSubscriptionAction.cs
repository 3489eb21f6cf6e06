/*
 * Action of type AddVariablesToSubscription that carries an array of server variable elements.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class AddVariablesToSubscriptionAction : Action
    {
        public ServerVariableElement[] Variables { get; set; }

        public override string Type
        {
            get { return "AddVariablesToSubscription"; }
        }
    }
}
