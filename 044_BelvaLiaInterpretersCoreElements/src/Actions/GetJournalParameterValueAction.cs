namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Does not override Type, so it still reports GetParameterValue.
    /// </summary>
    public class GetJournalParameterValueAction : GetParameterValueAction
    {
        /// <summary>
        /// Gets or sets the message field.
        /// </summary>
        /// <value>The message field.</value>
        public string MessageField { get; set; }
    }
}
