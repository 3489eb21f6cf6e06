using System.Windows;

namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    /// <summary>
    /// The visible area of an SVG drawing: top-left corner and size.
    /// </summary>
    public class ViewBox
    {
        public Point Location { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
