/*
 * PanelElement adds a settable Name string to ShapeElement; the constructor leaves it null.
 */
using BelvaLia.Interpreters.Core.Elements;


namespace BelvaLia.Interpreters.Core.Elements
{
    public class PanelElement : ShapeElement
    {
        public string Name { get; set; }
        public PanelElement() : base()
        {
        }
    }
}
