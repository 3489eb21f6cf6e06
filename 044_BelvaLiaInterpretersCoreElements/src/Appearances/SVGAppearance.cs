/*
 * Appearance subtype for SVG that adds no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class SVGAppearance : Appearance
    {
    }
}
