/*
 * Declares SliderElement as a RangeShapeElement with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class SliderElement : RangeShapeElement
    {
        public SliderElement() : base()
        {

        }
    }
}
