/*
 * Applies a single SVG command to a target SVG element through Render.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    using BelvaLia.Interpreters.Core.Elements.SVG;


    public interface ISVGCommandRenderer
    {
        void Render(ISVGCommand command, SVGElement target);
    }
}
