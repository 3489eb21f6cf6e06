/*
 * Command element kinds with explicit values, where None is zero and so the default.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG
{
    public enum PathSyntaxCommandElementType
    {
        None = 0,
        Setting = 1,
        Width = 2,
        Height = 3,
        X = 4,
        Y = 5,
    }
}
