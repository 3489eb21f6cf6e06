/*
 * Abstract gradient brush with start and finish colors, plus a color list that starts empty rather
 * than null.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public abstract class GradientBrush : Brush
    {
        public GradientBrush()
        {
            ColorsList = new List<Color>();
        }

        public List<Color> ColorsList { get; set; }

        public Color StartColor { get; set; }
        public Color FinishColor { get; set; }
    }
}
