/*
 * Concrete brush subtype that adds no members to Brush.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class SolidBrush : Brush
    {
    }
}
