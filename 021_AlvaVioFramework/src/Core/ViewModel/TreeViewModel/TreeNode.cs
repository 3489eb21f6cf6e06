/*
 * Extends the tree node with lazily loaded children kept in an observable Childs collection. When
 * the presenter's hierarchy link is Own, children come from the item's OrderedChilds and are then
 * tracked through collection-change events. Otherwise they come from following that link forward
 * and are tracked through the item's link-change events. _childsLoaded prevents reloading, and
 * HasLinks tells the view whether an expander is needed; changes to it are raised lazily through
 * the UI service. Showing or hiding a node also refreshes its parent's HasLinks.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.CustomControls.BaseTree;
using AlvaVio.Library.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace AlvaVio.Framework.Core.ViewModel.TreeViewModel
{
    public class TreeNode : Node, ITreeNode
    {
        /// <summary>
        /// Created on the first read of Childs; entries are cast to TreeNode in several places
        /// below.
        /// </summary>
        protected ObservableCollection<ITreeNode> _childs;

        private bool _isExpanded;

        // Были ли дочерние объекты загружены
        private bool _childsLoaded;
        //Было ли загружено дерево в отображение дочерних объектов
        private bool _childTreeShown;

        public TreeNode()
            : base()
        {
        }

        public ObservableCollection<ITreeNode> Childs
        {
            get
            {
                if (_childs == null) _childs = new ObservableCollection<ITreeNode>();
                return _childs;
            }
        }

        protected override void ShowNode()
        {
            base.ShowNode();

            // The parent is found through NodeByItem, so its expander state updates whenever a
            // child becomes visible or hidden.
            if (Instance.Parent != null && _presenter.NodeByItem.ContainsKey(Instance.Parent.Id))
                (_presenter.NodeByItem[Instance.Parent.Id] as TreeNode)?.NotifyHasLinks();
        }


        protected override void HideNode()
        {
            base.HideNode();

            if (Instance.Parent != null && _presenter.NodeByItem.ContainsKey(Instance.Parent.Id))
                (_presenter.NodeByItem[Instance.Parent.Id] as TreeNode)?.NotifyHasLinks();
        }

        ///<inheritdoc />
        public bool HasLinks
        {
            // Answers in three steps: with children present, whether any of them is visible; with
            // children loaded but none present, false; otherwise it follows the hierarchy link
            // without creating nodes and returns true at the first child that passes the filters.
            get
            {
                // Показаны дочерние уже загруженные объекты
                if (Childs.Count > 0)
                {
                    var hasLinks = Childs.OfType<TreeNode>().Any(c => c.Visibility);
                    return hasLinks;
                }
                // Показываю объекты, но нет дочерних и были загружены
                if (_childsLoaded)
                    return false;

                // A non-empty Password property marks a user page, on which only children with
                // ShowAlways set count.
                bool isUserPage = !String.IsNullOrEmpty(Instance.GetPropertyValue<string>(CommonProperties.Password));

                IEnumerable<ItemInstance> links;
                links = _instance.FollowLink
                    (_presenter.HierarchyLink, LinkDirection.Forward);

                foreach (var child in links)
                {
                    if (isUserPage && !child.GetPropertyValue<bool>(CommonProperties.ShowAlways))
                        continue;
                    if (IsVisibleOnFilters(child))
                        return true;
                }
                return false;
            }
        }

        ///<inheritdoc />
        public void HideChildTree()
        {
            // Clearing the loaded flag makes LoadChilds rebuild; passing false reapplies the
            // user-page restriction, while ShowChildTree passes true to list every child.
            _childsLoaded = false;
            _childTreeShown = false;
            LoadChilds(false);
            NotifyHasLinks();
        }

        ///<inheritdoc />
        public void ShowChildTree()
        {
            _childsLoaded = false;
            _childTreeShown = true;
            LoadChilds(true);
            NotifyHasLinks();
        }

        ///<inheritdoc />
        public bool IsChildTreeShown()
        {
            return _childTreeShown;
        }

        public void LoadChilds()
        {
            // The returned task is not awaited, so this returns once loading reaches its first
            // await.
            LoadChilds(false);
        }

        public bool Loading { get; set; }

        /// <summary>
        /// Rebuilds Childs from scratch, disposing the previous nodes, and returns at once when the
        /// children are already loaded or the node has no presenter.
        /// </summary>
        public virtual async Task LoadChilds(bool ignorePermission)
        {
            if (_childsLoaded) return; // Не перезагружаем уже загруженные childs
            if (_presenter == null) return;

            // Set before the await, so calls arriving while items are still being requested return
            // early instead of loading twice.
            _childsLoaded = true;
            DisposeChilds();
            Childs.Clear();

            bool isUserPage = !String.IsNullOrEmpty(Instance.GetPropertyValue<string>(CommonProperties.Password));

            if (_presenter.HierarchyLink == CommonLinks.Own)
            {
                Loading = true;
                InvokePropertyChanged("Loading");
                // Requests the ordered children with their references before any node is created;
                // Loading is raised around the wait so the view can show progress.
                await ProjectInstance.AsyncWaitRequestItems(_instance.OrderedChilds.ToArray(),
                    ItemReaderRequestFollowLinks.AllChildsWithReferences);
                Loading = false;
                InvokePropertyChanged("Loading");

                foreach (ItemInstance child in _instance.OrderedChilds)
                {
                    child.EnsureLoaded();

                    if (isUserPage && !ignorePermission && !child.GetPropertyValue<bool>(CommonProperties.ShowAlways))
                        continue;
                    // Parent is not set here; Initialize looks it up in NodeByItem, where this
                    // node is registered under its item id.
                    var node = new TreeNode(_presenter, child);
                    Childs.Add(node);
                }
                NotifyHasLinks();

                // Removing first keeps one handler across reloads; later changes to the child list
                // arrive in OrderedChilds_CollectionChanged.
                _instance.OrderedChilds.CollectionChanged -= OrderedChilds_CollectionChanged;
                _instance.OrderedChilds.CollectionChanged += OrderedChilds_CollectionChanged;
            }
            else
            {
                // In this mode no collection is watched; added and removed links are handled in
                // InstanceItemLinkChanged.
                IEnumerable<ItemInstance> links;
                links = _instance.FollowLink(_presenter.HierarchyLink, LinkDirection.Forward);
                foreach (ItemInstance child in links)
                {
                    if (isUserPage && !ignorePermission && !child.GetPropertyValue<bool>(CommonProperties.ShowAlways))
                        continue;
                    var node = new TreeNode(_presenter, child);
                    Childs.Add(node);
                    node.Parent = this;
                }
            }
        }


        public bool IsExpanded
        {
            get { return _isExpanded; }
            // Expanding loads the children once; collapsing keeps them loaded.
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    if (value)
                        LoadChilds();

                    InvokePropertyChanged("IsExpanded");
                }
            }
        }

        private void OrderedChilds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New nodes go at the reported index while it lies inside Childs and are
                    // otherwise appended: two items added at index 2 into five children land at 2
                    // and 3, while index 5 appends both.
                    int index = e.NewStartingIndex;
                    foreach (ItemInstance item in e.NewItems)
                    {
                        var node = new TreeNode(_presenter, item) { Parent = this };
                        if (index >= 0 && index <= Childs.Count - 1)
                            Childs.Insert(index++, node);
                        else
                            Childs.Add(node);
                    }
                    NotifyHasLinks();
                    if (_presenter.FilterTableView)
                        _presenter.UpdatePresenterByConditionsLazy();

                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        int newIndex = e.NewStartingIndex;
                        foreach (ItemInstance item in e.NewItems)
                        {
                            var node = new TreeNode(_presenter, item) { Parent = this };
                            // Replaces the node in the reported slot, appending when the slot lies
                            // beyond Childs.
                            if (newIndex >= 0 && newIndex <= Childs.Count - 1)
                                Childs[newIndex++] = node;
                            else
                                Childs.Add(node);
                        }
                        if (_presenter.FilterTableView)
                            _presenter.UpdatePresenterByConditionsLazy();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:

                    // Each removed item is matched to its node by instance, because skipped
                    // children make the indexes of the two lists differ.
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        var oldItem = (ItemInstance)e.OldItems[i];
                        TreeNode node = Childs.OfType<TreeNode>().FirstOrDefault(c => c.Instance == oldItem);
                        if (node != null)
                        {
                            // Evicts the removed item from the presenter's cache before its node
                            // leaves the list.
                            _presenter.RemoveFromCache(node.Instance);
                            Childs.Remove(node);
                        }
                    }
                    NotifyHasLinks();
                    if (_presenter.FilterTableView)
                        _presenter.UpdatePresenterByConditionsLazy();

                    break;
                case NotifyCollectionChangedAction.Move:

                    // Moves reuse the source collection's indexes unchanged.
                    Childs.Move(e.OldStartingIndex, e.NewStartingIndex);
                    if (_presenter.FilterTableView)
                        _presenter.UpdatePresenterByConditionsLazy();

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Перечитать всё!!!
                    DisposeChilds();
                    // The loaded flag is cleared only after clearing Childs, so LoadChilds
                    // rebuilds from the current list.
                    Childs.Clear();
                    NotifyHasLinks();
                    _childsLoaded = false;
                    LoadChilds();
                    _presenter.UpdatePresenterByConditionsLazy();
                    break;
            }
        }

        internal TreeNode(PresenterService presenter, ItemInstance instance)
            : base(presenter, instance)
        {
        }

        private void DisposeChilds()
        {
            foreach (ITreeNode child in Childs)
                ((IDisposable)child).Dispose();
        }
        //
        // Called when _instance add link or update link
        //
        protected override void InstanceItemLinkChanged
            (object sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (_presenter == null) return;
            // With the Own hierarchy, collection events track the child list, so here only
            // HasLinks is refreshed, and only while children are unloaded, when HasLinks reads the
            // links directly.
            if (_presenter.HierarchyLink == CommonLinks.Own)
            {
                if (!_childsLoaded)
                {
                    if (e.Action == NotifyItemLinkChangedAction.AddLink ||
                        e.Action == NotifyItemLinkChangedAction.RemovedLink)
                        NotifyHasLinks();
                }
            }
            else
            {
                if (e.LinkType == _presenter.HierarchyLink && e.Direction == LinkDirection.Forward
                    && e.Action == NotifyItemLinkChangedAction.AddLink)
                {

                    // Puts the new child before the first later sibling, by SiblingIndex, that
                    // already has a node. With siblings A, N, B, where N is new and A and B are
                    // shown at 0 and 1, N goes in at 1. With no such sibling it is appended.
                    var item = _instance.FollowLink(_presenter.HierarchyLink, LinkDirection.Forward).OrderBy(c => c.SiblingIndex);
                    bool isBefore = false;
                    foreach (ItemInstance child in item)
                    {
                        if (isBefore)
                        {
                            var dest = Childs.WithIndex().FirstOrDefault(pair => ((TreeNode)pair.Value).Instance == child);
                            if (dest.Value != null)
                            {
                                var newdest = new TreeNode(_presenter, e.OtherItem) { Parent = this };
                                Childs.Insert(dest.Index, newdest);
                                return;
                            }
                        }

                        if (child == e.OtherItem) isBefore = true;
                    }
                    var newNd = new TreeNode(_presenter, e.OtherItem) { Parent = this };
                    Childs.Add(newNd);
                    NotifyHasLinks();
                }
                else if (e.LinkType == _presenter.HierarchyLink && e.Direction == LinkDirection.Forward
                    && e.Action == NotifyItemLinkChangedAction.RemovedLink)
                {
                    // Removes only the first node for the unlinked item; the break also ends the
                    // loop before the changed collection is enumerated again.
                    foreach (ITreeNode node in Childs)
                    {
                        TreeNode treeNode = (TreeNode)node;
                        if (treeNode.Instance == e.OtherItem)
                        {
                            _presenter.RemoveFromCache(((TreeNode)node).Instance);
                            Childs.Remove(node);
                            break;
                        }
                    }
                }
                // Delete all links
                else if (e.LinkType == _presenter.HierarchyLink && e.Direction == LinkDirection.Forward && e.Action == NotifyItemLinkChangedAction.RemovedLink)
                {
                    if (!HasLinks)
                        IsExpanded = false;

                    NotifyHasLinks();
                }
            }
        }

        /// <summary>
        /// Looks the node up and, when it is missing, expands the parent chain recursively so the
        /// node gets created, then looks once more. After a second miss, or when the parent cannot
        /// be expanded, it returns null. A found node has the path to it expanded and is expanded
        /// itself.
        /// </summary>
        public static TreeNode ExpandNode(TreeViewPresenterService presenter, ItemInstance inst, bool unexpandPrevious = false)
        {
            // Разворачиваем родителей инстанса
            if (inst == null)
                return null;
            int tryCounter = 0;
            TreeNode node;
            while (true)
            {
                node = presenter.FindNode(inst) as TreeNode;
                if (node != null)
                {
                    presenter.ExpandAllToItem(inst, unexpandPrevious);
                    node.IsExpanded = true;
                    break;
                }

                if (tryCounter == 1)
                    return null;

                var temp = ExpandNode(presenter, inst.Parent);
                if (temp == null)
                    return node;

                tryCounter++;
            }

            return node;
        }

        /// <summary>
        /// Queues the HasLinks notification through the UI service's LazyInvoke instead of raising
        /// it immediately.
        /// </summary>
        internal void NotifyHasLinks()
        {
            var uiService = _instance.ProjectInstance.GetService<IUIService>();
            uiService.LazyInvoke(NotifyHasLinksLazy);
        }

        private void NotifyHasLinksLazy()
        {
            InvokePropertyChanged("HasLinks");
        }

        #region ITreeNode Members

        public string Name
        {
            // Reading adds ExtendedDisplayName, so the value read back can differ from the one
            // written.
            get { return DisplayName; }
            set { _instance.DisplayName = value; }
        }

        IEnumerable<ITreeNode> ITreeNode.Childs
        {
            get { return Childs; }
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            _presenter.RemoveFromCache(Instance);

            // Unsubscribes from the ordered children only when they were loaded under the Own
            // hierarchy and the item is not yet disposed.
            if (_instance != null && !_instance.Disposed)
            {
                if (_childsLoaded && _presenter.HierarchyLink == CommonLinks.Own)
                {
                    ItemInstanceCollection orderedChilds
                        = _instance.ManagementService.GetOrderedChilds(false);
                    if (orderedChilds != null)
                        orderedChilds.CollectionChanged -= OrderedChilds_CollectionChanged;
                }
            }
            // отписка
            base.Dispose();

            if (ReferenceEquals(Childs, null)) return;

            // Children are disposed recursively only when they were loaded.
            if (_childsLoaded)
                foreach (ITreeNode child in Childs)
                    ((IDisposable)child).Dispose();
        }

        #endregion

        public override string ToString()
        {
            // A disposed node has no item and falls back to the default text.
            if (ReferenceEquals(_instance, null)) return base.ToString();
            return _instance.ToString();
        }
    }
}
