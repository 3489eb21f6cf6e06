/*
 * SVGElement is an abstract ShapeElement holding a settable CreateSVGAction in SVGWrapper.
 * Subclasses such as LineElement must be instantiated in its place.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;

namespace BelvaLia.Interpreters.Core.Elements
{
    public abstract class SVGElement : ShapeElement
    {
        public CreateSVGAction SVGWrapper { get; set; }
        public SVGElement() : base()
        {
        }
    }
}
