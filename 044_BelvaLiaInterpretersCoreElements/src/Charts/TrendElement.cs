/*
 * A ShapeElement subtype with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements.Charts
{
    public class TrendElement : ShapeElement
    {
        public TrendElement()
        {
        }
    }
}
