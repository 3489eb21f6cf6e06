/*
 * LineElement is a concrete SVGElement, inheriting the SVGWrapper property and adding nothing.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class LineElement : SVGElement
    {
        public LineElement() : base()
        { }
    }
}
