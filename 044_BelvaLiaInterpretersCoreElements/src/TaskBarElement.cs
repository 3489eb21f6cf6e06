/*
 * TaskBarElement is a StackPanelElement, which adds nothing to PanelElement.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class TaskBarElement : StackPanelElement
    {
        public TaskBarElement() : base()
        {

        }
    }
}
