/*
 * Brush kinds numbered from one, so a zero value matches no named member.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public enum BrushTypes
    {
        Solid = 1,
        LinearGradient = 2,
        RadialGradient = 3,
        Image = 4,
        Gradient = 5,
    }
}
