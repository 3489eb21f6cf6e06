/*
 * One path argument: its text Value and a Type that selects its scaling.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG
{
    public class PathSyntaxCommandElement
    {
        public string Value { get; set; }

        public PathSyntaxCommandElementType Type { get; set; }
    }
}
