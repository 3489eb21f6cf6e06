/*
 * Shows a hierarchy of ItemInstance objects as a flat, indented list: every visible
 * TreeListViewNode is a row in Rows, which is the ItemsSource, so expanding a node inserts its
 * descendants' rows right after its own row and collapsing removes that run. Model supplies the
 * top level, either one ItemInstance whose ordered children become top rows or an enumerable whose
 * ItemInstance elements do, under a hidden _root node that is never itself a row. Model and
 * ShowChilds changes, loading and added ownership links call UpdateTree, which defers a full
 * rebuild through the UI service; the rebuild disposes all rows, regenerates the top level,
 * re-expands previously expanded items and restores the visual selection. Containers are
 * TreeListItem rows that get their node before base preparation, and a node that asked for focus
 * before its container existed is focused once containers are generated.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Framework.UI.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Settings;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    public class TreeList : AsyncListViewControl, INotifyPropertyChanged, IDisposable, ITreeList

    {
        private List<string> _expandedNodes;

        public string RefNode { get { return (string)GetValue(RefNodeProperty); } set { SetValue(RefNodeProperty, value); } }

        /// <summary>
        /// Created on first read, so callers never get null.
        /// </summary>
        public List<string> ExpandedNodes { get { if (_expandedNodes == null) { _expandedNodes = new List<string>(); } return _expandedNodes; } }


        public TreeList()
        {
            Rows = new ObservableCollectionAdv<TreeListViewNode>();
            // _root has a null Tag and no row, and it starts expanded so the top level is filled
            // as its children.
            _root = new TreeListViewNode(this, null);
            _root.IsExpanded = true;
            this.ItemsSource = Rows;
            // Needed to focus PendingFocusNode once its container has been generated.
            this.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGeneratorStatusChanged);
            Loaded += TreeList_Loaded;
            Unloaded += TreeList_Unloaded;
        }

        /// <summary>
        /// Unhooks link handlers from the same Model shapes ModelPropertyChanged handles, then
        /// disposes root and rows. Setting Model to null afterwards fires ModelPropertyChanged and
        /// queues an UpdateTree, but that rebuild returns at once because _root is already null.
        /// </summary>
        public void Dispose()
        {
            if (Model is ItemInstance)
            {
                ((ItemInstance)Model).ChildItemLinkChanged -= Model_ChildItemLinkChanged;
            }
            else if (Model is IEnumerable)
            {
                foreach (ItemInstance model in ((IEnumerable)Model).OfType<ItemInstance>())
                {

                    model.ChildItemLinkChanged -= Model_ChildItemLinkChanged;
                }
            }
            if (_root != null)
                _root.Dispose();
            _root = null;
            foreach (var row in Rows)
            {
                row.Dispose();
            }
            Rows.Clear();
            Model = null;
            SelectedItem = null;
            PendingFocusNode = null;

        }

        /// <summary>
        /// While unloaded the model's link changes no longer reach this control; TreeList_Loaded
        /// subscribes again.
        /// </summary>
        private void TreeList_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Model is ItemInstance)
            {
                ((ItemInstance)Model).ChildItemLinkChanged -= Model_ChildItemLinkChanged;
            }
            else if (Model is IEnumerable)
            {
                foreach (ItemInstance model in ((IEnumerable)Model).OfType<ItemInstance>())
                {
                    model.ChildItemLinkChanged -= Model_ChildItemLinkChanged;
                }
            }
        }

        private void TreeList_Loaded(object sender, RoutedEventArgs e)
        {
            // Remove-then-add keeps one subscription even if ModelPropertyChanged already
            // subscribed or Loaded fires more than once.
            if (Model is ItemInstance)
            {
                ((ItemInstance)Model).ChildItemLinkChanged -= Model_ChildItemLinkChanged;
                ((ItemInstance)Model).ChildItemLinkChanged += Model_ChildItemLinkChanged;
            }
            else if (Model is IEnumerable)
            {
                foreach (ItemInstance model in ((IEnumerable)Model).OfType<ItemInstance>())
                {
                    model.ChildItemLinkChanged -= Model_ChildItemLinkChanged;
                    model.ChildItemLinkChanged += Model_ChildItemLinkChanged;
                }
            }
            UpdateTree();
        }

        /// <summary>
        /// Runs deferred from UpdateTree and rebuilds all rows from the model; any exception is
        /// written to the trace instead of escaping the UI callback.
        /// </summary>
        private void UpdateTreeTimer_Tick()
        {
            try
            {
                if (_root == null) return;

                SelectionService selectionService = null;
                if (Model is ItemInstance)
                {
                    selectionService = ((ItemInstance)Model).ProjectInstance.GetService<SelectionService>();
                }
                else if (Model is IEnumerable)
                {
                    var firstModel = ((IEnumerable)Model).OfType<ItemInstance>().FirstOrDefault();
                    if (firstModel != null)
                        selectionService = firstModel.ProjectInstance.GetService<SelectionService>();
                }
                // The visual selection is copied before rows are disposed so it can be put back
                // after the rebuild.
                var selection = selectionService?.CurrentVisualSelection.ToArray();

                // Clearing the root's children lets CreateChildrenNodes add a fresh top level
                // instead of appending to the old one.
                _root.Children.Clear();

                ItemInstance[] expans = null;
                try
                {
                    // Collects the tags of expanded rows at every depth, reading the _isExpanded
                    // field directly, before the rows are disposed.
                    expans = Rows.Where(c => c._isExpanded).Select(c => c.Tag as ItemInstance).ToArray();
                    foreach (var row in Rows.ToArray())
                    {
                        row.Dispose();
                    }
                }

                catch (Exception ex) { TimedTrace.WriteException(ex); }
                Rows.Clear();
                
                CreateChildrenNodes(_root);

                // Old expanded items are matched in the new Rows by DisplayName, and only the
                // first row with that name is expanded; a nested item can only be found once its
                // ancestors' rows are present.
                foreach (var item in expans)
                {
                    var treeNode = Rows.FirstOrDefault(c => (c.Tag as ItemInstance)?.DisplayName == item.DisplayName);
                    treeNode?.Expand();
                }
                
                // Replace restores exactly the snapshot taken before the rebuild.
                selectionService?.SetCurrentVisuals(selection, SelectionTypes.Replace, true);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        #region DependencyProperty

        public static DependencyProperty RefNodeProperty =
                DependencyProperty.Register(
                "RefNode",
                typeof(string),
                typeof(TreeList),
                new PropertyMetadata(null));

        #region ShowChilds

        public bool ShowChilds
        {
            get { return (bool)GetValue(ShowChildsProperty); }
            set { SetValue(ShowChildsProperty, value); }
        }

        /// <summary>
        /// Defaults to true; when false, GetChildren gives null for every node but the root, so
        /// only top-level rows appear.
        /// </summary>
        public static DependencyProperty ShowChildsProperty =
                DependencyProperty.Register(
                "ShowChilds",
                typeof(bool),
                typeof(TreeList),
                new PropertyMetadata(true, new PropertyChangedCallback(ShowChildsPropertyChanged)));

        protected static void ShowChildsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeList self = (TreeList)d;
            self.UpdateTree();
            self.NotifyPropertyChanged("ShowChilds");
        }

        #endregion

        #region Model

        public object Model
        {
            get { return GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public static DependencyProperty ModelProperty =
                DependencyProperty.Register(
                "Model",
                typeof(object),
                typeof(TreeList),
                new PropertyMetadata(null, new PropertyChangedCallback(ModelPropertyChanged)));

        /// <summary>
        /// Moves link subscriptions from the old value to the new one. For an enumerable only the
        /// ItemInstance elements present at this moment are subscribed, then the tree is rebuilt.
        /// </summary>
        protected static void ModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeList self = d as TreeList;
            if (self == null)
                return;
            if (e.OldValue is ItemInstance)
            {
                ((ItemInstance)e.OldValue).ChildItemLinkChanged -= self.Model_ChildItemLinkChanged;
            }
            else if (e.OldValue is IEnumerable)
            {
                foreach (ItemInstance model in ((IEnumerable)e.OldValue).OfType<ItemInstance>())
                {
                    model.ChildItemLinkChanged -= self.Model_ChildItemLinkChanged;
                }
            }
            if (e.NewValue is ItemInstance)
            {
                ((ItemInstance)e.NewValue).ChildItemLinkChanged += self.Model_ChildItemLinkChanged;
            }
            else if (e.NewValue is IEnumerable)
            {
                foreach (ItemInstance model in ((IEnumerable)e.NewValue).OfType<ItemInstance>())
                {
                    model.ChildItemLinkChanged += self.Model_ChildItemLinkChanged;
                }
            }

            self.UpdateTree();
            self.NotifyPropertyChanged("Model");
        }

        #endregion

        #endregion DependencyProperty

        #region Properties

        /// <summary>
        /// Set to null by Dispose; UpdateTreeTimer_Tick uses that to skip rebuilding.
        /// </summary>
        private TreeListViewNode _root;

        public TreeListViewNode Root { get { return _root; } }

        public ReadOnlyCollection<TreeListViewNode> Nodes { get { return Root.Nodes; } }

        /// <summary>
        /// A new array on each read, not a live view of the selection.
        /// </summary>
        public ICollection<TreeListViewNode> SelectedNodes { get { return SelectedItems.Cast<TreeListViewNode>().ToArray(); } }

        /// <summary>
        /// Null when nothing is selected or the first selected item is not a node.
        /// </summary>
        public TreeListViewNode SelectedNode { get { if (SelectedItems.Count > 0) return SelectedItems[0] as TreeListViewNode; return null; } }

        public ObservableCollectionAdv<TreeListViewNode> Rows { get; private set; }

        /// <summary>
        /// Filled by TreeListItem.ChangeFocus when the target row has no container yet;
        /// ItemContainerGeneratorStatusChanged focuses and clears it.
        /// </summary>
        public TreeListViewNode PendingFocusNode { get; set; }

        #endregion

        /// <summary>
        /// The first expansion builds child nodes and inserts their rows through
        /// CreateChildrenNodes; later expansions reuse the existing Children and reinsert all their
        /// visible rows.
        /// </summary>
        public void SetIsExpanded(TreeListViewNode node, bool value)
        {
            if (value)
            {
                if (!node.IsExpandedOnce)
                {
                    node.IsExpandedOnce = true;
                    node.AssignIsExpanded(value);
                    CreateChildrenNodes(node);
                }
                else
                {
                    node.AssignIsExpanded(value);
                    CreateChildrenRows(node);
                }
            }
            else
            {
                // Rows are dropped before the flag is cleared, so the visible count read inside
                // DropChildrenRows is taken while the node is still expanded.
                DropChildrenRows(node, false);
                node.AssignIsExpanded(value);
            }
        }

        /// <summary>
        /// Reentrancy guard: a CreateChildrenNodes call made while one is running returns without
        /// doing anything.
        /// </summary>
        private bool internalchange = false;
        /// <summary>Fill in the nodes below</summary>
        public void CreateChildrenNodes(TreeListViewNode node)
        {
            if (internalchange) return;
          
            try
            {
                internalchange = true;
                var children = GetChildren(node);
                if (children != null)
                {
                    int treeNodeIndex = -1;
                    // When no row carries the node's Tag, treeNodeIndex stays -1 and the children
                    // are inserted from row 0, which is where _root's children belong.
                    var findTreeNode = Rows.FirstOrDefault(c => c.Tag == node.Tag);
                    if (findTreeNode != null)
                        treeNodeIndex = Rows.IndexOf(findTreeNode);

                    // Null unless the child sequence raises collection-change notifications.
                    node.ChildrenSource = children as INotifyCollectionChanged;
                    foreach (var child in children)
                    {
                        // Disposed instances get no node and no row.
                        if (child is ItemInstance && ((ItemInstance)child).Disposed)
                            continue;

                        var node1 = new TreeListViewNode(this, child);
                        node.Children.Add(node1);
                    }
                    // Only the direct children are inserted, as one range right below the parent's
                    // row.
                    Rows.InsertRange(treeNodeIndex + 1, node.Children.ToArray());
                }
            }
            finally
            {
                internalchange = false;
            }
        }

        /// <summary>
        /// With removeParent false, removal starts one row below the node; with true it includes
        /// the node's own row. Example: a node at row 4 with 3 visible children removes rows 5 to 7
        /// (RemoveRange(5,3)), or 4 to 7 (RemoveRange(4,4)) with removeParent; for _root, index -1
        /// becomes 0.
        /// </summary>
        public void DropChildrenRows(TreeListViewNode node, bool removeParent)
        {
            try
            {
                if (node == null) return;
                int index = Rows.IndexOf(node);
                if (index >= 0 || node == _root)
                {
                    int cnt = node.VisibleChildrenCount;
                    if (removeParent)
                        cnt++;
                    else
                        index++;
                    Rows.RemoveRange(index, cnt);
                }
            }
            catch
            {
            }
        }
        /// <summary>Adding a node to the tree</summary>
        public TreeListViewNode InsertNewNode(TreeListViewNode parent, object tag, int rowIndex, int index)
        {
            // Passes this control both as list and tree, together with its own Rows.
            return InsertNode(this, parent, tag, rowIndex, index, this, Rows);
        }
        /// <summary>Adding a node to the tree</summary>
        public static TreeListViewNode InsertNode(ITreeList list, TreeListViewNode parent, object tag, int rowIndex, int index, ITreeList tree, ObservableCollectionAdv<TreeListViewNode> Rows)
        {
            try
            {
                // A collapsed parent is expanded before the row position is worked out.
                if (!parent.IsExpanded)
                {
                    parent.IsExpanded = true;

                }
                //calculation of the number of nodes after the index of new rows
                int cnt = 0;
                // cnt is counted before the new node is added, over the parent's current
                // children that will precede the new node.
                int before = (index > 0 && index < parent.Children.Count) ? index : parent.Children.Count;
                // cnt counts the expanded descendants of the siblings that will precede the new
                // node, since their rows sit between the parent's row and the new one.
                foreach (TreeListViewNode node in parent.Children.Take(before))
                {
                    cnt += TreeList.GetExpandedChildCount(node);
                }
                //  Create a new TreeListViewNode
                TreeListViewNode newNode = new TreeListViewNode(tree, tag);
                var uiService = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<IUIService>();
                uiService?.LazyInvoke(() =>{});

                // We insert the new Node either by the specified index, or end
                if (index > 0 && index < parent.Children.Count)
                    parent.Children.Insert(index, newNode);
                else
                {
                    // An index of 0 or one past the last child appends, so index then becomes the
                    // new node's position at the end.
                    index = parent.Children.Count;
                    parent.Children.Add(newNode);
                }
                //insert a Node to rows
                int I = rowIndex + index + 1 + cnt;
                // Example: parent at row 2, index 1, and sibling 0 expanded with 3 visible
                // descendants (cnt 3): I = 2 + 1 + 1 + 3 = 7, the row right after sibling 0's
                // subtree at rows 3 to 6. Past the end of Rows the node is appended.
                if (I < Rows.Count)
                    Rows.Insert(rowIndex + index + 1 + cnt, newNode);
                else
                    Rows.Add(newNode);
                return newNode;
            }
            catch
            {
                // Any failure gives null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// With both async switches on, preparation is queued on the dispatcher at LoadPriority and
        /// this call returns before the container is set up. In both paths the container gets the
        /// node, while the base preparation receives the node's Tag rather than the node.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (Async && ProjectEditorSettings.Instance.UseAsync)
            {
                Dispatcher.BeginInvoke(LoadPriority, (Action)(() =>
                {
                    TreeListItem el = element as TreeListItem;
                    TreeListViewNode node = item as TreeListViewNode;
                    if (el != null && node !=null )
                    {
                        el.Node = item as TreeListViewNode;
                        base.PrepareContainerForItemOverride(element, node.Tag);
                    }
                }));
                return;

            }
            TreeListItem e = element as TreeListItem;
            TreeListViewNode n = item as TreeListViewNode;
            if (e != null && n != null)
            {
                e.Node = item as TreeListViewNode;
                base.PrepareContainerForItemOverride(element, n.Tag);
            }
        }

        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (PendingFocusNode != null)
                {
                    TreeListItem item = this.ItemContainerGenerator.ContainerFromItem(PendingFocusNode) as TreeListItem;
                    if (item != null)
                    {                        item.Focus();                    }
                    // Cleared even when no container was found, so the request is attempted only
                    // once.
                    PendingFocusNode = null;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListItem();
        }

        /// <summary>
        /// An item that is already a TreeListItem is used as its own container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListItem;
        }

        /// <summary>
        /// Used when re-expanding a node whose Children already exist; all its visible descendants,
        /// not only direct children, go right below its row.
        /// </summary>
        private void CreateChildrenRows(TreeListViewNode node)
        {
            int index = Rows.IndexOf(node);
            if (index >= 0 || node == _root)
            {
                var childs = node.AllVisibleChildren.ToArray();

                Rows.InsertRange(index + 1, childs);

            }
        }

        /// <summary>
        /// For the root, a single model's children are sorted by DisplayName, while an enumerable
        /// model keeps its own order; a disposed instance or a hidden child level gives null, which
        /// CreateChildrenNodes treats as no children.
        /// </summary>
        private IEnumerable GetChildren(TreeListViewNode parent)
        {
            if (parent == Root)
            {
                if (Model is ItemInstance)
                {
                    if (((InstanceBase)Model).Disposed)
                        return null;
                    return ((ItemInstance)Model).OrderedChilds.OrderBy(c=>c.DisplayName);
                }
                else if (Model is IEnumerable)
                    return ((IEnumerable)Model).OfType<ItemInstance>();
                else
                    return null;
            }

            if (!ShowChilds)
                return null;

            var inst = parent.Tag as ItemInstance;
            if (inst != null)
            {
                if (((InstanceBase)inst).Disposed)
                    return null;
                return inst.OrderedChilds.OrderBy(c=>c.DisplayName);
            }
            return null;
        }

        private bool HasChildren(TreeListViewNode parent)
        {
            // The root always reports children; other nodes need ShowChilds, an ItemInstance tag
            // that is not disposed, and HasChilds.
            if (parent == Root)
                return true;

            if (!ShowChilds)
                return false;

            var inst = parent.Tag as ItemInstance;
            return inst != null && !((InstanceBase)inst).Disposed && inst.HasChilds;
        }

        /// <summary>
        /// Counts every row an expanded node shows below itself; a collapsed node counts 0 even if
        /// it has children. Example: expanded A with two children, the first expanded with 3
        /// children and the second collapsed, gives 2 + 3 + 0 = 5.
        /// </summary>
        public static int GetExpandedChildCount(TreeListViewNode node)
        {
            if (node.IsExpanded)
            {
                int cnt = node.Children.Count;
                foreach (TreeListViewNode item in node.Children)
                {
                    cnt += GetExpandedChildCount(item);
                }
                return cnt;
            }
            else
                return 0;
        }       

        #region PropertyChange

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }       
       
        #endregion

        private TreeListViewNode FindNode(ItemInstance inst)
        {
            // First row whose Tag equals the instance, or null.
            return Rows.FirstOrDefault(c => c.Tag.Equals(inst));
        }

        /// <summary>
        /// Only queues UpdateTreeTimer_Tick through LazyInvoke; without an IUIService nothing is
        /// rebuilt.
        /// </summary>
        public void UpdateTree()
        {
            AlvaVio.Framework.Core.Services.Project.IUIService _uiService;
            _uiService = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
            _uiService?.LazyInvoke(UpdateTreeTimer_Tick);
        }

        private void Model_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Only backward ownership links are handled: an added child rebuilds the whole tree,
            // while a removed child only disposes its row here, with no rebuild.
            if (e.LinkType == CommonLinks.Own
            && e.Direction == LinkDirection.Backward)
            {
                if (e.Action == NotifyItemLinkChangedAction.AddLink)
                    UpdateTree();
                if (e.Action == NotifyItemLinkChangedAction.RemovedLink)
                {
                    TreeListViewNode row = Rows.FirstOrDefault(c => Equals(c.Tag, e.Item));
                    row?.Dispose();
                }
            }
        }
    }
}
