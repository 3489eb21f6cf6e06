namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// A drawing command of an SVG element.
    /// </summary>
    public interface ISVGCommand
    {
    }
}
