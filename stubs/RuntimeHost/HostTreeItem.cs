// Stand-in for the native runtime's project tree items (the TreeItem coclass: ITreeItem, ITreeObject and
// INumProperties): a named node with its children, its object (a function block or other object the
// runtime created for it), and a bag of numbered properties that children inherit. The runtime loads
// these from the project file; here the host program builds them with AddChild / AddObject.
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostTreeItem : TreeItem, INumProperties
    {
        private readonly List<HostTreeItem> _childs = new List<HostTreeItem>();
        private readonly Dictionary<(int Category, int Prop), object> _properties = new Dictionary<(int, int), object>();

        internal HostTreeItem(HostProject project, HostTree tree, HostTreeItem parent, string name, TreeItemType itemType, EObjectType objectType)
        {
            Project = project;
            Tree = tree;
            Parent = parent;
            Name = name;
            ItemType = itemType;
            ObjectType = objectType;
            Id = project.RegisterItem(this);
        }

        public HostProject Project { get; }
        public HostTree Tree { get; }
        public HostTreeItem Parent { get; }
        public string Name { get; private set; }
        public TreeItemType ItemType { get; }
        public EObjectType ObjectType { get; }
        public int Id { get; }

        /// <summary>The identifier of a pin inside its function block (ItemDef.ID), for pin items.</summary>
        public int FBID { get; set; }

        /// <summary>The object the runtime created for this item (a function block for FB items).</summary>
        public object Object { get; private set; }

        /// <summary>How many times the object asked the tree to re-read it (ITreeItem.ReinstallObject).</summary>
        public int ReinstallCount { get; private set; }

        /// <summary>Captions of the changes applied to this item (ITreeItem.ApplyChange), newest last.</summary>
        public List<string> AppliedChanges { get; } = new List<string>();

        public object ItemWrapper { get; set; }

        public IReadOnlyList<HostTreeItem> Childs => _childs;

        /// <summary>Names from the tree's root down, without the root: "Компьютер1.Объект.Вход".</summary>
        public string FullName => Parent == null || Parent.Parent == null ? Name : Parent.FullName + "." + Name;

        public HostTreeItem AddChild(string name, TreeItemType itemType, EObjectType objectType)
        {
            var child = new HostTreeItem(Project, Tree, this, name, itemType, objectType);
            _childs.Add(child);
            return child;
        }

        /// <summary>
        /// Inserts an item for a new object, as the runtime does when it creates a function block: the
        /// object is initialised (IPersistStreamInit.InitNew) and told its tree item (IFBControl.put_TreeItem,
        /// IVavFolder.TreeItem).
        /// </summary>
        public HostTreeItem AddObject(string name, object obj, TreeItemType itemType = TreeItemType.FuncBlock, EObjectType objectType = EObjectType.otGenericFB)
        {
            var child = AddChild(name, itemType, objectType);
            child.Object = obj;
            (obj as IPersistStreamInit)?.InitNew();
            (obj as IFBControl)?.put_TreeItem(child);
            if (obj is IVavFolder folder)
                folder.TreeItem = child;
            return child;
        }

        public IEnumerable<HostTreeItem> Descendants()
        {
            foreach (var child in _childs)
            {
                yield return child;
                foreach (var descendant in child.Descendants())
                    yield return descendant;
            }
        }

        public HostTreeItem FindChild(string relativeName)
        {
            var item = this;
            foreach (var part in relativeName.Split('.'))
            {
                item = item._childs.FirstOrDefault(c => c.Name == part);
                if (item == null) return null;
            }
            return item;
        }

        public void SetProperty(int category, int prop, object value) => _properties[(category, prop)] = value;

        public object GetProperty(int category, int prop, bool inherited)
        {
            for (var item = this; item != null; item = inherited ? item.Parent : null)
            {
                if (item._properties.TryGetValue((category, prop), out var value))
                    return value;
            }
            return null;
        }

        private HostTreeItem GetParent(EParentType parentType)
        {
            switch (parentType)
            {
                case EParentType.ptComputer:
                case EParentType.eptComputer:
                case EParentType.eptHostComputer:
                    return GetAncestor(EObjectType.otComputer);
                case EParentType.ptController:
                    return GetAncestor(EObjectType.otController);
                default:
                    return Parent;
            }
        }

        private HostTreeItem GetAncestor(EObjectType objectType)
        {
            var item = Parent;
            while (item != null && item.ObjectType != objectType)
                item = item.Parent;
            return item;
        }

        private int GetIDByType(EIDType idType) => idType == EIDType.idtFBID ? FBID : Id;

        private void ApplyChange(string caption)
        {
            AppliedChanges.Add(caption);
            Project.SetModified();
        }

        private bool HasParent(int parentId)
        {
            for (var item = Parent; item != null; item = item.Parent)
                if (item.Id == parentId) return true;
            return false;
        }

        public override string ToString() => FullName;

        #region ITreeObject, ITreeItem
        int ITreeObject.Id => Id;
        string ITreeObject.Name => Name;
        string ITreeObject.FullName => FullName;
        string ITreeObject.DisplayName => Name;
        short ITreeObject.ItemType => (short)ItemType;
        EObjectType ITreeObject.ObjectType => ObjectType;
        object ITreeObject.Project => Project;
        // The index of the computer the item is under; -2 for the current computer (the first one), its
        // items and the object tree.
        int ITreeObject.CompIndex => CompIndex;

        private int CompIndex
        {
            get
            {
                var computer = ObjectType == EObjectType.otComputer ? this : GetParent(EParentType.eptHostComputer);
                return computer == null || computer == Project.Computers.FirstOrDefault() ? -2 : Project.Computers.IndexOf(computer);
            }
        }
        string ITreeItem.DisplayName => Name;
        short ITreeItem.ItemType => (short)ItemType;
        object ITreeItem.Project => Project;
        int ITreeItem.CompIndex => CompIndex;
        ClassInfoObject ITreeItem.ClassInfoObject => new HostClassInfo(this);
        object ITreeObject.ItemWrapper { get => ItemWrapper; set => ItemWrapper = value; }
        object ITreeItem.ItemWrapper { get => ItemWrapper; set => ItemWrapper = value; }
        string ITreeItem.ShortName { get => Name; set => Name = value; }
        object ITreeItem.Tree => Tree;
        object ITreeItem.Object => Object;
        string ITreeItem.OrderedKey => Parent == null ? "0" : ((ITreeItem)Parent).OrderedKey + "." + Parent._childs.IndexOf(this);
        TreeItem ITreeObject.get_Parent(EParentType ptType) => GetParent(ptType);
        TreeItem ITreeItem.get_Parent(EParentType ptType) => GetParent(ptType);
        int ITreeObject.get_IDByType(EIDType idType) => GetIDByType(idType);
        int ITreeItem.get_IDByType(EIDType idType) => GetIDByType(idType);
        void ITreeObject.ApplyChange(string bstrCapture) => ApplyChange(bstrCapture);
        void ITreeItem.ApplyChange(string bstrCapture) => ApplyChange(bstrCapture);
        void ITreeObject.SetModifiedFlag() => Project.SetModified();
        void ITreeItem.SetModifiedFlag() => Project.SetModified();
        bool ITreeObject.HasParent(int nParentID) => HasParent(nParentID);
        bool ITreeItem.HasParent(int nParentID) => HasParent(nParentID);

        // Children whose item type is in the mask (bit 1 << item type), as an IEnumUnknown.
        object ITreeItem.EnumChilds(uint dwTypeMask) => new HostEnumUnknown(_childs.Where(c => ((1u << (int)c.ItemType) & dwTypeMask) != 0));
        int ITreeItem.GetChildsCount(uint dwTypeMask, int level) => _childs.Count(c => ((1u << (int)c.ItemType) & dwTypeMask) != 0);
        object ITreeItem.GetChild(string bstrPath) => FindChild(bstrPath) ?? throw new ArgumentException("Нет элемента " + bstrPath + " в " + FullName);
        object ITreeItem.SafeGetChild(string bstrPath) => FindChild(bstrPath);

        // Objects and tree roots hold archives; computers are the computer parents.
        int ITreeItem.IsValidForType(EParentType ptType)
        {
            switch (ptType)
            {
                case EParentType.ptArchive:
                    return ItemType == TreeItemType.Object || ItemType == TreeItemType.RootObject ? 1 : 0;
                case EParentType.ptComputer:
                    return ObjectType == EObjectType.otComputer ? 1 : 0;
                default:
                    throw StandIn.NotCalled();
            }
        }

        // The runtime re-reads the object's pins into the tree; the stand-in's tree keeps the items the
        // host program added and only counts the request.
        void ITreeItem.ReinstallObject() => ReinstallCount++;
        #endregion

        #region INumProperties
        void INumProperties.PutProperty(int nCategory, int nProp, object varValue) => SetProperty(nCategory, nProp, varValue);
        void INumProperties.GetProperty(int nCategory, int nProp, out object pvarValue) => pvarValue = GetProperty(nCategory, nProp, false);

        // bOnlyInherated: skip the item's own value and take the nearest parent's.
        void INumProperties.GetInheratedProperty(int nCategory, int nProp, out object pvarValue, int bOnlyInherated)
        {
            pvarValue = bOnlyInherated != 0 ? Parent?.GetProperty(nCategory, nProp, true) : GetProperty(nCategory, nProp, true);
        }
        #endregion

        #region Not called on the host's paths
        object ITreeItem.Attributes { get => throw StandIn.NotCalled(); }
        int ITreeItem.CycleID { get => throw StandIn.NotCalled(); }
        int ITreeItem.IndexInCycle { get => throw StandIn.NotCalled(); }
        object ITreeItem.Archive { get => throw StandIn.NotCalled(); }
        object ITreeItem.DataArchive { get => throw StandIn.NotCalled(); }
        int ITreeItem.RTItemState { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        int ITreeItem.NetworkObjectIndex { get => throw StandIn.NotCalled(); }
        uint ITreeItem.StateFlags { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        string ITreeItem.get_RelativeName(uint dwParentTypeMask) => throw StandIn.NotCalled();
        void ITreeItem.ChangeVersion(int iDelta) => throw StandIn.NotCalled();
        void ITreeItem.Rename(string bstrNewName, int bCreateScript) => Name = bstrNewName;
        void ITreeItem.ShowPassportWnd(int hWndMnemo) => throw StandIn.NotCalled();
        string ITreeItem.get_KKSOrName(EKKSUsing kksUsing, EItemNameFormat format) => throw StandIn.NotCalled();
        void ITreeItem.Reserved5() => throw StandIn.NotCalled();
        void ITreeItem.Reserved6() => throw StandIn.NotCalled();
        void ITreeItem.ReleaseObject() => throw StandIn.NotCalled();
        void ITreeItem.SaveToTempStorage(string bstrStorageName) => throw StandIn.NotCalled();
        void ITreeItem.IsOPC() => throw StandIn.NotCalled();
        void ITreeItem.GetMnemoImage(string bstrDocKey, out object ppUnkStream, out uint pdwSize) => throw StandIn.NotCalled();
        void ITreeItem.SetMnemoImage(string bstrFileName) => throw StandIn.NotCalled();
        string ITreeItem.GetChildNameByAdress(string bstrAdress) => throw StandIn.NotCalled();
        string ITreeItem.GetAdressByChildName(string bstrRelativeName) => throw StandIn.NotCalled();
        void ITreeItem.IsChild(int nChildID, int bOnlyObjects) => throw StandIn.NotCalled();
        void ITreeItem.ConnectFBSource(int nGroup, int nIndex, string bstrSource) => throw StandIn.NotCalled();
        void ITreeItem.AddFBConnection(int nGroup, int nIndex, string bstrSource) => throw StandIn.NotCalled();
        bool ITreeItem.IsConnectionInternal(string bstrPath) => throw StandIn.NotCalled();
        ITreeObject ITreeItem.InsertNewChild(string bstrCLSID, object pUnkPrevChild) => throw StandIn.NotCalled();
        void ITreeItem.ChangeChildsOrder(object psaChilds) => throw StandIn.NotCalled();
        void ITreeItem.UpdateVisibleState() => throw StandIn.NotCalled();
        string ITreeItem.GetUniqueChildName(string bstrChildName, bool bNotOrigin) => throw StandIn.NotCalled();
        void ITreeItem.get_DocumentArchiveInfo(EDocType dtType, ref int pnTime, ref double pfSize) => throw StandIn.NotCalled();
        bool ITreeItem.OpenMasterLogic(bool bCreateIfNotExists, bool bAskToCreate) => throw StandIn.NotCalled();
        void ITreeItem.PasteItemsFromBuff(int nCopies) => throw StandIn.NotCalled();
        void ITreeItem.ChangeItemClass(string bstrCLSID, string bstrIconFile, bool bCreateScript) => throw StandIn.NotCalled();
        TreeItem ITreeItem.InsertExistingObject(object pUnkObject, string bstrCLSID, string bstrName, object pUnkPrevChild) => throw StandIn.NotCalled();
        ITreeObject ITreeItem.InsertNewChildItem(short sItemType, object pUnkPrevChild) => throw StandIn.NotCalled();
        void ITreeItem.ExportInRT(string bstrTargetParentDir) => throw StandIn.NotCalled();
        void ITreeItem.PasteItemsFromBuffEx(int nCopies, object pUnkPrevChild, uint dwBufferFlags) => throw StandIn.NotCalled();
        TreeItem ITreeItem.InsertExistingObjectEx(object pUnkObject, string bstrCLSID, string bstrName, object pUnkPrevChild, bool bLast) => throw StandIn.NotCalled();
        void ITreeItem.ApplyChangeEx(string bstrCapture, string bstrChangedItemsID, uint dwFlags) => throw StandIn.NotCalled();
        ITreeObject ITreeItem.InsertConnectedOPCItems(ITreeObject pOPCItem) => throw StandIn.NotCalled();
        ITreeObject ITreeItem.InsertNewChildItemEx(short sItemType, object pUnkPrevChild, bool bLast, int lID, int lRID, string bstrName, string bstrParams) => throw StandIn.NotCalled();
        void ITreeItem.ClearMnemoImage() => throw StandIn.NotCalled();
        void ITreeItem.GetMnemoImageEx(string bstrDocKey, out object ppUnkStream, out uint pdwSize, int MnemoType) => throw StandIn.NotCalled();
        bool ITreeItem.CheckObjectContentPassword(string bstrPassword) => throw StandIn.NotCalled();
        bool ITreeItem.SetObjectContentPassword(string bstrCurrentPassword, string bstrNewPassword) => throw StandIn.NotCalled();
        int ITreeItem.get_ExternalLinksCount(EMSLinkType sType) => throw StandIn.NotCalled();
        string ITreeObject.FolderPath { get => throw StandIn.NotCalled(); }
        string ITreeItem.FolderPath { get => throw StandIn.NotCalled(); }
        IStream ITreeItem.MasterLogicStream { get => throw StandIn.NotCalled(); }
        IRTPermissions ITreeItem.Permissions { get => throw StandIn.NotCalled(); }
        ClassInfoObject ITreeObject.ClassInfoObject => new HostClassInfo(this);
        IStream ITreeObject.MasterLogicStream { get => throw StandIn.NotCalled(); }
        IRTPermissions ITreeObject.Permissions { get => throw StandIn.NotCalled(); }
        string ITreeObject.get_RelativeName(uint dwParentTypeMask) => throw StandIn.NotCalled();
        void ITreeObject.ChangeVersion(int iDelta) => throw StandIn.NotCalled();
        void ITreeObject.Rename(string bstrNewName, int bCreateScript) => Name = bstrNewName;
        void ITreeObject.ShowPassportWnd(int hWndMnemo) => throw StandIn.NotCalled();
        string ITreeObject.get_KKSOrName(EKKSUsing kksUsing, EItemNameFormat format) => throw StandIn.NotCalled();
        void ITreeObject.Reserved5() => throw StandIn.NotCalled();
        void ITreeObject.Reserved6() => throw StandIn.NotCalled();
        void INumProperties.GetCategoryCount(int nCategory, out int pnCount) => throw StandIn.NotCalled();
        void INumProperties.Clear(int nListCategory) => throw StandIn.NotCalled();
        void INumProperties.AddProperty(int nListCategory, int lPropID, string bstrName, int bTopProp, object varValue) => throw StandIn.NotCalled();
        void INumProperties.GetPropertyList(int nListCategory, int bOnlyInherated, out int pnCount, IntPtr ppEntries) => throw StandIn.NotCalled();
        void INumProperties.GetListProperty(int nListCategory, uint dwOptions, int lPropID, out string pbstrName, out object pvarValue, out int pbTop) => throw StandIn.NotCalled();
        void INumProperties.PutRuntimeProperty(ERuntimeProperty propID, ref object pvarValue) => throw StandIn.NotCalled();
        object INumProperties.GetRuntimeProperty(ERuntimeProperty propID) => throw StandIn.NotCalled();
        void INumProperties.GetInheratedPropertyEx(int nCategory, int nProp, out object pvarValue, int bOnlyInherated, out INumProperties ppHost) => throw StandIn.NotCalled();
        #endregion
    }

    /// <summary>IEnumUnknown over a list of tree items, as ITreeItem.EnumChilds hands it out.</summary>
    internal class HostEnumUnknown : COM.IEnumUnknown
    {
        private readonly object[] _items;
        private int _position;

        public HostEnumUnknown(IEnumerable<object> items)
        {
            _items = items.ToArray();
        }

        public int Next(uint celt, out object rgelt, out uint pceltFetched)
        {
            if (_position < _items.Length && celt > 0)
            {
                rgelt = _items[_position++];
                pceltFetched = 1;
                return celt == 1 ? 0 : 1;
            }
            rgelt = null;
            pceltFetched = 0;
            return 1;
        }

        public int Skip(uint celt)
        {
            _position = (int)Math.Min(_items.Length, _position + celt);
            return _position < _items.Length ? 0 : 1;
        }

        public void Reset() => _position = 0;

        public void Clone(out COM.IEnumUnknown ppenum) => ppenum = new HostEnumUnknown(_items) { _position = _position };
    }

    /// <summary>
    /// The runtime's class information of an item's object: the object's class name and CLSID (empty for an
    /// item without an object).
    /// </summary>
    internal class HostClassInfo : ClassInfoObject
    {
        private readonly HostTreeItem _item;

        public HostClassInfo(HostTreeItem item)
        {
            _item = item;
        }

        public string Name => _item.Object?.GetType().Name ?? _item.ObjectType.ToString();
        public string clsid => (_item.Object?.GetType().GUID ?? Guid.Empty).ToString("B");
        public IStream GetImageStream(bool bActive) => throw StandIn.NotCalled();
    }
}
