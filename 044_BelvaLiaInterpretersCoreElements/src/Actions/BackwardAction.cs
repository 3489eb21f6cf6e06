namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Представляет действие перехода на предыдущую страницу.
    /// </summary>
    public class BackwardAction : Action
    {
        /// <summary>
        /// Carries nothing beyond the base members; the Type name identifies it.
        /// </summary>
        public override string Type
        {
            get { return "Backward"; }
        }
    }
}
