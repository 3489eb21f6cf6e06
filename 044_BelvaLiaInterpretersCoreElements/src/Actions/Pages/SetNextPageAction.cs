namespace BelvaLia.Interpreters.Core.Elements.Actions.Pages
{
    /// <summary>
    /// Представляет действие перехода на следующую страницу проекта.
    /// </summary>
    public class SetNextPageAction : PageAction
    {
        public override string Type
        {
            // Differs from the other page actions only in its Type name.
            get { return "SetNextPage"; }
        }
    }
}
