/*
 * Abstract shape with Minimum, Maximum, a current Value, an orientation and a value-changed event.
 * Nothing here keeps Value within the range.
 */
using BelvaLia.Interpreters.Core.Elements.Events;

namespace BelvaLia.Interpreters.Core.Elements
{
    public abstract class RangeShapeElement : ShapeElement
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Value { get; set; }

        public RangeElementOrientation Orientation { get; set; }

        public ValueChangedEvent OnValueChanged { get; set; }
    }
}
