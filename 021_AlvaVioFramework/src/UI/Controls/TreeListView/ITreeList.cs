using System.Collections.Generic;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    /// <summary>
    /// Contract between a tree-list control and its data. Rows is a flat list, so expanding and
    /// collapsing insert or remove child rows in it.
    /// </summary>
    public interface ITreeList
    {
        void SetIsExpanded(TreeListViewNode node, bool value);
        /// <summary>
        /// Rows source collection.
        /// Note: you should supply it with a type that is or derives from ObservableCollectionAdv.
        /// </summary>
        ObservableCollectionAdv<TreeListViewNode> Rows { get; }

        /// <summary>
        /// rowIndex is the position in the flat Rows collection, while index is the position among
        /// the parent's children; these differ as soon as nodes above are expanded.
        /// </summary>
        TreeListViewNode InsertNewNode(TreeListViewNode parent, object tag, int rowIndex, int index);

        /// <summary>
        /// Fills the specified node with the children.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <seealso cref="DropChildrenRows"/>
        void CreateChildrenNodes(TreeListViewNode node);

        /// <summary>
        /// Removes children rows from the associated collection.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="removeParent"></param>
        void DropChildrenRows(TreeListViewNode node, bool removeParent);
        /// <summary>
        /// After you have filled the rows collection in asynchronous manner, you should supply control with the node
        /// that should be shown first (for example, in the case of navigation).
        /// </summary>
        TreeListViewNode PendingFocusNode { get;set;}

        /// <summary>
        /// The root node is the parent of the top-level rows.
        /// </summary>
        TreeListViewNode Root { get; }
        
        /// <summary>
        /// Будет ли показывать дочерние элементы
        /// </summary>
        bool ShowChilds { get; }

        /// <summary>
        /// При отображении дочерних элементов делает ссылку using На текущий элеменет
        /// </summary>
        string RefNode { get; }

        /// <summary>
        /// Вызывает обновление дерева
        /// </summary>
        void UpdateTree();
        
        /// <summary>
        /// Keys of the nodes currently expanded, kept as strings so expansion can be restored after
        /// UpdateTree.
        /// </summary>
        List<string> ExpandedNodes { get; }
    }
}
