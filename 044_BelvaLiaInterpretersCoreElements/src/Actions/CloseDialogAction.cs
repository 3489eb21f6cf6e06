namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Представляет действие закрытия диалогового окна.
    /// </summary>
    public class CloseDialogAction : Action
    {
        /// <summary>
        /// Carries nothing beyond the base members; the Type name identifies it.
        /// </summary>
        public override string Type
        {
            get { return "CloseDialog"; }
        }
    }
}
