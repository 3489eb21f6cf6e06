/*
 * Empty base type shared by the solid and gradient brushes.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class Brush
    {
    }
}
