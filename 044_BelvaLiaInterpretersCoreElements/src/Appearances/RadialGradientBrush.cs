/*
 * Radial gradient whose CenterX, CenterY, Fx, Fy, Rx and Ry values are all kept as strings, not
 * numbers.
 */
namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class RadialGradientBrush : GradientBrush
    {
        public string CenterX { get; set; }
        public string CenterY { get; set; }

        public string Fx { get; set; }
        public string Fy { get; set; }

        public string Rx { get; set; }
        public string Ry { get; set; }
    }
}
