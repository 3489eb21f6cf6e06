/*
 * Two object kinds for the expanded tree: Static and Placeholder.
 */
namespace AlvaVio.Library.CustomControls.Trees.ExpandedTree
{
    public enum ExpandedTreeObjectTypes
    {
        Static,
        Placeholder
    }
}
