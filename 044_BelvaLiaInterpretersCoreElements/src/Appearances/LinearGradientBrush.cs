/*
 * Linear gradient with a direction value and optional start and end coordinates, each null when
 * unset.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class LinearGradientBrush : GradientBrush
    {
        public LinearGradientBrushDirection Direction { get; set; }

        public double? StartX { get; set; }
        public double? StartY { get; set; }
        public double? EndX { get; set; }
        public double? EndY { get; set; }
    }
}
