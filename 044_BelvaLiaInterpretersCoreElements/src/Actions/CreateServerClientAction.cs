namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// The nested subscription action is optional and starts null.
    /// </summary>
    public class CreateServerClientAction : Action
    {
        public override string Type
        {
            get { return "CreateServerClient"; }
        }

        public AddVariablesToSubscriptionAction AddVariablesToSubscriptionAction { get; set; }

        /// <summary>
        /// Префикс для всех запросов к данному серверу
        /// </summary>
        public string RequestServerPrefix { get; set; }
    }
}
