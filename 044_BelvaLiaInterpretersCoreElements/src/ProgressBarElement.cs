/*
 * A RangeShapeElement subtype with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ProgressBarElement : RangeShapeElement
    {
        public ProgressBarElement()
        {
        }
    }
}
