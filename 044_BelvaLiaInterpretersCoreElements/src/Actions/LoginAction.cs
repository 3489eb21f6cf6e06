/*
 * Action of type Login that carries a username and a password as plain strings.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class LoginAction : Action
    {
        public override string Type
        {
            get { return "Login"; }
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
