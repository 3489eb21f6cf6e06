/*
 * StackPanelElement is a PanelElement, inheriting Name and adding nothing.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class StackPanelElement : PanelElement
    {
        public StackPanelElement() : base()
        { }
    }
}
