namespace BelvaLia.Interpreters.Core.Elements.Actions.Pages
{
    /// <summary>
    /// Представляет действие перехода на предыдущую страницу проекта.
    /// </summary>
    public class SetPreviousPageAction : PageAction
    {
        public override string Type
        {
            // The Type name is shortened to SetPrevPage, unlike the class name.
            get { return "SetPrevPage"; }
        }
    }
}
