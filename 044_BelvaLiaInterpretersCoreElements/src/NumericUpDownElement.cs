/*
 * Declares NumericUpDownElement as a RangeShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class NumericUpDownElement : RangeShapeElement
    {
        public NumericUpDownElement() : base()
        {
        }
    }
}
