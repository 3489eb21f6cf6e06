/*
 * Declares CustomSVGControl as a plain ShapeElement, not an SVGElement, so it has no SVGWrapper.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class CustomSVGControl : ShapeElement
    {
        public CustomSVGControl() : base()
        {
        }
    }
}
