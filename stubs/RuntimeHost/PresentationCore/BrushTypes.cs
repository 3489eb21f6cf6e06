// Stand-in for WPF's brushes and font weights (System.Windows.Media, System.Windows), which Mono does not have:
// only what 022's CheckedTreeData (the node of a checked server tree, from which the OPC protocols make their
// channels) names in its fields, so that the class loads. Nothing is drawn: a brush holds no colour, a weight only its number.
namespace System.Windows.Media
{
    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
    }

    public static class Brushes
    {
        public static SolidColorBrush Black { get; } = new SolidColorBrush();
    }
}

namespace System.Windows
{
    public struct FontWeight
    {
        private readonly int _weight;

        internal FontWeight(int weight)
        {
            _weight = weight;
        }
    }

    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight(400);
    }
}
