/*
 * Tree manager contract that adds, gets and removes one object wrapper per ITreeNode and can clear
 * its cached wrappers.
 */
namespace AlvaVio.Library.CustomControls.BaseTree
{
    public interface ITreeManager
    {
        object AddWrapper(ITreeNode node, ITreeNode parent);
        object GetWrapper(ITreeNode node);
        object RemoveWrapper(ITreeNode node);
        void ClearCache();
    }
}
