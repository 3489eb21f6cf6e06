/*
 * Tree node contract with a settable name and an enumerable sequence of child nodes.
 */
using System.Collections.Generic;

namespace AlvaVio.Library.CustomControls.BaseTree
{
    public interface ITreeNode
    {
        IEnumerable<ITreeNode> Childs { get; }
        string Name { get; set; }
    }
}
