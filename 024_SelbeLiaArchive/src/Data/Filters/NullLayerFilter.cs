/*
 * Inherits the base no-op AddValue, so every incoming value is discarded.
 */
namespace SelbeLia.Archive.Data.Filters
{
    public class NullLayerFilter : LayerFilterBase
    {
    }
}
