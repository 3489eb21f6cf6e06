/*
 * Declares DockPanelElement as a PanelElement, inheriting its Name property and adding nothing.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class DockPanelElement : PanelElement
    {
        public DockPanelElement():base() { 
        }
    }
}
