// Stand-in for the native runtime's project trees (ITree: the system tree with the computers, the object
// tree with the objects and function blocks). A tree is its root item and the lookups by name and ID.
using SelbeLia;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public class HostTree : ITree
    {
        internal HostTree(HostProject project, string rootName, EObjectType rootType, bool isSystem)
        {
            IsSystem = isSystem;
            Root = new HostTreeItem(project, this, null, rootName, TreeItemType.RootObject, rootType);
        }

        public HostTreeItem Root { get; }
        public bool IsSystem { get; }

        ITreeObject ITree.Root => Root;
        bool ITree.IsSystem => IsSystem;
        object ITree.Item(string bstrItemName) => Root.FindChild(bstrItemName);
        object ITree.ItemByID(int lID) => Root.Project.FindItem(lID) is HostTreeItem item && item.Tree == this ? item : null;

        #region Not called on the host's paths
        ITreeObject ITree.CurrentItem { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        void ITree.DeleteItem(string bstrName, int bCreateConnectionScripts) => throw StandIn.NotCalled();
        TreeItem ITree.get_Parent(EParentType ptType, object pItem) => throw StandIn.NotCalled();
        void ITree.IsDirty() => throw StandIn.NotCalled();
        void ITree.LoadItemFromTempStorage(string bstrLongName, string bstrStorageName) => throw StandIn.NotCalled();
        void ITree.RenameCurrentItem(string bstrNewName, int bCreateScript) => throw StandIn.NotCalled();
        short ITree.__IsActive(string bstrName) => throw StandIn.NotCalled();
        void ITree.ChangeItemOrder(string bstrName, int bUp, int bCreateUndo) => throw StandIn.NotCalled();
        void ITree.SetBadItem(object pUnkItem, bool bBad) => throw StandIn.NotCalled();
        void ITree.DeleteSelectedItems() => throw StandIn.NotCalled();
        void ITree.ChangeItemChildsOrder(string bstrParentItem, string bstrOrder, bool bReverse) => throw StandIn.NotCalled();
        bool ITree.IsItemVisible(object pUnkItem, bool bUseItemSettings) => throw StandIn.NotCalled();
        #endregion
    }
}
