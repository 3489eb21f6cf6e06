/*
 * Action of type Logout with no settings of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class LogoutAction : Action
    {
        public override string Type
        {
            get { return "Logout"; }
        }
    }
}
