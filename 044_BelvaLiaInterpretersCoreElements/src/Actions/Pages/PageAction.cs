/*
 * Abstract base for page-switch actions that share a window id string.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions.Pages
{
    public abstract class PageAction : Action
    {
        public string WindowId { get; set; }
    }
}
