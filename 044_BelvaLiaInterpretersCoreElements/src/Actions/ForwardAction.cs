namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Представляет действие перехода на следующую страницу.
    /// </summary>
    public class ForwardAction : Action
    {
        /// <summary>
        /// Carries nothing beyond the base members; the Type name identifies it.
        /// </summary>
        public override string Type
        {
            get { return "Forward"; }
        }
    }
}
