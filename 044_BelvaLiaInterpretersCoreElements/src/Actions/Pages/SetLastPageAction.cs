namespace BelvaLia.Interpreters.Core.Elements.Actions.Pages
{
    /// <summary>
    /// Представляет действие перехода к последней странице проекта.
    /// </summary>
    public class SetLastPageAction : PageAction
    {
        public override string Type
        {
            // Differs from the other page actions only in its Type name.
            get { return "SetLastPage"; }
        }
    }
}
