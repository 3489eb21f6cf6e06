namespace BelvaLia.Interpreters.Core.Elements.Actions.Pages
{
    /// <summary>
    /// Представляет действие перехода на первую страницу проекта.
    /// </summary>
    public class SetFirstPageAction : PageAction
    {
        /// <summary>
        /// Differs from the other page actions only in its Type name.
        /// </summary>
        public override string Type
        {
            get { return "SetFirstPage"; }
        }
    }
}
