/*
 * Shows a hierarchy of item instances as a flat list box. Each visible node sits in Rows in
 * display order, and a node's visible descendants follow it directly. Setting Model or ShowChilds
 * rebuilds the list from the hidden Root node and expands again the branches that were open.
 * Expanding a node inserts its child rows right after it, and collapsing removes them. Link events
 * from the model refresh the expandability of the parent row. Containers receive the node, while
 * the base control is prepared with the node's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.DbStore;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    public class TreeListBox : AsyncListBoxControl, INotifyPropertyChanged, IDisposable, ITreeList
    {
        #region Fields

        /// <summary>
        /// Changing the model moves the link-change subscription from the old instance to the new
        /// one and then rebuilds the tree.
        /// </summary>
        public static DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(object),
                    typeof(TreeListBox), new PropertyMetadata(ModelPropertyChanged));

        /// <summary>
        /// Defaults to true. Setting it to false makes GetChildren and HasChildren report nothing
        /// below top-level rows, and every change rebuilds the tree.
        /// </summary>
        public static DependencyProperty ShowChildsProperty = DependencyProperty.Register("ShowChilds", typeof(bool),
                    typeof(TreeListBox), new PropertyMetadata(true, ShowChildsPropertyChanged));

        /// <summary>
        /// When set, children are read from the child found by this reference name instead of from
        /// the node itself.
        /// </summary>
        public static DependencyProperty RefNodeProperty = DependencyProperty.Register("RefNode", typeof(string), typeof(TreeListBox));

        #endregion

        #region Properties

        public bool ShowChilds
        {
            get { return (bool)GetValue(ShowChildsProperty); }
            set { SetValue(ShowChildsProperty, value); }
        }

        ///<summary>
        /// Model data
        ///</summary>
        public object Model
        {
            get { return GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        private TreeListViewNode _root;

        /// <summary>
        /// Корневой узел дерева
        /// </summary>
        public TreeListViewNode Root { get { return _root; } }

        /// <summary>
        /// Throws once Dispose has set the root to null.
        /// </summary>
        public ReadOnlyCollection<TreeListViewNode> Nodes { get { return Root.Nodes; } }

        /// <summary>
        /// Returns a new array each call, so later selection changes do not alter a result already
        /// taken.
        /// </summary>
        public ICollection<TreeListViewNode> SelectedNodes { get { return SelectedItems.Cast<TreeListViewNode>().ToArray(); } }

        public TreeListViewNode SelectedNode
        {
            // Only the first selected item counts, so with several rows selected this is whichever
            // one the list box holds at index 0.
            get { return SelectedItems.Count > 0 ? SelectedItems[0] as TreeListViewNode : null; }
        }

        public string RefNode
        {
            get { return (string)GetValue(RefNodeProperty); }
            set { SetValue(RefNodeProperty, value); }
        }

        private List<string> _expandedNodes;

        /// <summary>
        /// Список вершин развернутых
        /// </summary>
        public List<string> ExpandedNodes
        {
            get
            {
                // Created on first read, so the getter never returns null.
                if (_expandedNodes == null)
                    _expandedNodes = new List<string>();

                return _expandedNodes;
            }
        }

        public ObservableCollectionAdv<TreeListViewNode> Rows { get; private set; }

        /// <summary>
        /// Focused and cleared when the item containers next finish generating.
        /// </summary>
        public TreeListViewNode PendingFocusNode { get; set; }

        #endregion

        #region Constructor

        public TreeListBox()
        {
            Rows = new ObservableCollectionAdv<TreeListViewNode>();

            // The root has no tag and is never added to Rows. Its row index is therefore -1, so
            // its children are inserted from index 0.
            _root = new TreeListViewNode(this, null);
            _root.IsExpanded = true;

            // Bind the Rows collection to the TreeView
            ItemsSource = Rows;
            ItemContainerGenerator.StatusChanged += ItemContainerGeneratorStatusChanged;
        }

        public void Dispose()
        {
            // The event is unsubscribed before Model is cleared, because the property callback
            // would otherwise detach from the old value as well.
            if (Model is ItemInstance)
                ((ItemInstance)Model).ChildItemLinkChanged -= Model_ChildItemLinkChanged;
            

            ItemContainerGenerator.StatusChanged -= ItemContainerGeneratorStatusChanged;
            if(_root != null)
                _root.Dispose();
                
            _root = null;
            // These rows are the nodes still in the list after the root was disposed; each one is
            // disposed before the collection is emptied.
            foreach (TreeListViewNode el in Rows)
            {
                el.Dispose();
            }
            

            Rows.Clear();
            Model = null;
            this.SelectedItem = null;
            PendingFocusNode = null;
        }

        #endregion

        #region Window Events

        protected static void ShowChildsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (TreeListBox)d;
            tree.UpdateTree();
            tree.NotifyPropertyChanged("ShowChilds");
        }

        protected static void ModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (TreeListBox)d;

            if (e.OldValue is ItemInstance)
                ((ItemInstance)e.OldValue).ChildItemLinkChanged -= tree.Model_ChildItemLinkChanged;

            if (e.NewValue is ItemInstance)            
                ((ItemInstance)e.NewValue).ChildItemLinkChanged += tree.Model_ChildItemLinkChanged;

            tree.UpdateTree();
            tree.NotifyPropertyChanged("Model");
        }

        public void UpdateTree()
        {
            UpdateTreeTimer_Tick();
        }

        private void Model_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            try
            {
                if (ReferenceEquals(e.LinkType, CommonLinks.Own) && e.Direction == LinkDirection.Forward)
                {
                    switch (e.Action)
                    {                        
                        case NotifyItemLinkChangedAction.AddLink:
                        case NotifyItemLinkChangedAction.RemovedLink:
                            // A link added or removed under an item changes whether that item's
                            // parent can expand, so only the parent row is notified. No other rows
                            // are rebuilt.
                            var node = Rows.FirstOrDefault(c => Equals(c.Tag, e.Item.Parent));
                            if (node != null)
                                node.OnPropertyChanged("IsExpandable");
                            break;
                    }
                }
            }
            catch (Exception ee)
            {
                TimedTrace.WriteException(ee);
            }
        }

        private TreeListViewNode FindNode(ItemInstance inst)
        {
            // Throws on a row with a null Tag, whereas the lookup in the link handler uses the
            // static Equals.
            return Rows.FirstOrDefault(c => c.Tag.Equals(inst));
        }

        #endregion

        #region ITreeList Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetIsExpanded(TreeListViewNode node, bool value)
        {
            if( value )
            {
                // The first expansion builds child nodes from the data. Later expansions reuse the
                // kept node objects and only put their rows back.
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
                // Rows are counted and removed before the expanded flag changes, so the count
                // covers the rows that are currently shown.
                DropChildrenRows(node, false);
                node.AssignIsExpanded(value);
            }
        }

        public void CreateChildrenNodes(TreeListViewNode node)
        {
            // Guards against re-entry, because building children can cause another expansion while
            // this call is still inserting rows.
            if (internalchange) return;
            try
            {
                internalchange = true;

                var children = this.GetChildren(node);
                if (children != null)
                {
                    var startIndex = Rows.IndexOf(node);
                    // Becomes null when the source does not raise collection-change notifications.
                    node.ChildrenSource = children as INotifyCollectionChanged;

                    foreach (var item in children)
                    {
                        // Skips items that are disposed instances; non-instance items are always
                        // kept.
                        if ((item as ItemInstance)?.Disposed != true)
                        {
                            var n = new TreeListViewNode(this, item);
                            node.Children.Add(n);
                        }
                    }

                    // All children go in as one range right after the parent. For a parent at row
                    // 3 with two children, the rows land at 4 and 5.
                    Rows.InsertRange(startIndex + 1, node.Children.ToArray());
                }
                
            }
            finally
            {
                internalchange = false;
            }
        }

        public void DropChildrenRows(TreeListViewNode node, bool removeParent)
        {
            try
            {
                var startIndex = Rows.IndexOf(node);

                // The root is accepted even though it has no row. It starts at -1, so with
                // removeParent false the range starts at row 0.
                if (startIndex >= 0 || ReferenceEquals(node, _root))
                {
                    // Example: for a node at row 3 with 2 visible children, removeParent false
                    // removes rows 4 and 5, while true removes rows 3 through 5.
                    var count = node.VisibleChildrenCount;
                    if (removeParent)
                        count++;
                    else
                        startIndex++;

                    Rows.RemoveRange(startIndex, count);
                }            
            }
            catch{ }
        }

        public TreeListViewNode InsertNewNode(TreeListViewNode parent, object tag, int rowIndex, int index)
        {
            // Delegates to the shared TreeList helper, passing this list both as owner and as tree
            // list, together with the Rows collection.
            return TreeList.InsertNode(this, parent, tag, rowIndex, index, this, Rows);
        }

       #endregion

        #region Callbacks

        private bool internalchange = false;

        #endregion

        #region Private Methods

        private void UpdateTreeTimer_Tick()
        {
            try
            {
                if (_root == null) 
                    return;


                _root.Children.Clear();

                // Сохраняем состояние дерева
                ItemInstance[] raskryto = null;
                try
                {
                    var nodes = Rows.ToArray();
                    // The expanded state is read from the field before the nodes are disposed.
                    // Afterwards it is recorded as the instances, or null for rows that are not
                    // instances.
                    raskryto = nodes.Where(c => c._isExpanded).Select(c => c.Tag as ItemInstance).ToArray();


                    foreach (var node in nodes)
                        node.Dispose();
                }
                catch (Exception ee)
                {
                    TimedTrace.WriteException(ee);
                }

                Rows.Clear();
                // Rebuilding from the root produces only the top-level rows. Deeper rows appear as
                // the loop below expands their parents.
                CreateChildrenNodes(_root);

                // Раскрываем в новом дереве те ветки которые были раскрыты
                if (raskryto != null)
                foreach (var item in raskryto)
                {
                    // Rows are matched by display name, not by identity, because the new nodes
                    // wrap the items again. With duplicate names the first match is expanded, and
                    // a null entry throws here and stops the rest of the restore.
                    var node = Rows.FirstOrDefault(c => (c.Tag as ItemInstance)?.DisplayName == item.DisplayName);
                    node?.Expand();
                }
            }
            catch (Exception ee)
            {
                TimedTrace.WriteException(ee);
            }
        }

        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {

                if (PendingFocusNode != null)
                {
                    // The container is only looked up once generation has finished. If the node
                    // has no container, focus is skipped, but the pending node is still cleared.
                    if (ItemContainerGenerator.ContainerFromItem(PendingFocusNode) is TreeListItem item)
                        item.Focus();

                    PendingFocusNode = null;
                }
            }
        }

        #endregion

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (Async && ProjectEditorSettings.Instance.UseAsync)
            {
                // Deferring to the dispatcher at LoadPriority lets the container show before it is
                // filled. The checks run later, when the callback executes.
                Dispatcher.BeginInvoke(LoadPriority, new Action(() => // BeginInvoke - индлайновый код
                {
                    var listItem = element as TreeListItem;
                    var node = item as TreeListViewNode;

                    if (listItem != null && node != null)
                    {
                        listItem.Node = item as TreeListViewNode;
                        // The base control is given the node's Tag, not the node, so the item's
                        // data is what it prepares the container with.
                        base.PrepareContainerForItemOverride(element, node.Tag);
                    }
                }));
            }
            else
            {
                var listItem = element as TreeListItem;
                var node = item as TreeListViewNode;

                if (listItem != null && node != null)
                {
                    listItem.Node = item as TreeListViewNode;
                    base.PrepareContainerForItemOverride(element, node.Tag);
                }

            }




        }


        private void CreateChildrenRows(TreeListViewNode node)
        {
            var startIndex = Rows.IndexOf(node);
            if (startIndex >= 0 || ReferenceEquals(node, _root))
            {
                // Re-inserts every descendant that is visible under the kept nodes, in display
                // order, so grandchildren of expanded children also come back.
                var children = node.AllVisibleChildren.ToArray();
                Rows.InsertRange(startIndex + 1, children);
            }            
        }

        private List<ItemInstance> GetAnyChilds(ItemInstance inst, ItemType type)
        {
            var lst = new List<ItemInstance>();
            // A child of the requested type is taken whole and not searched further; other
            // children are searched recursively. The result keeps the order of OrderedChilds.
            foreach (var c in inst.OrderedChilds)
                if (c.ItemType.Is(type))
                    lst.Add(c);
                else
                    lst.AddRange(GetAnyChilds(c, type));
            return lst;
        }

        private IEnumerable GetChildren(TreeListViewNode parent)
        {
            // The root's children come straight from Model, whatever the values of ShowChilds and
            // RefNode. A disposed model or one that is not an instance yields null.
            if (ReferenceEquals(parent, Root))
            {
                var inst = Model as ItemInstance;
                if (inst != null)
                {
                    if (inst.Disposed) return null;
                    return inst.OrderedChilds;
                }
                return null;
            }
            if (!ShowChilds) return null;
            var item = parent?.Tag as ItemInstance;
            if (item != null)
            {
                if (item.Disposed) return null;
                if (string.IsNullOrEmpty(RefNode))
                    return item.OrderedChilds;
                var newnode = item.FindChildByRefName(RefNode);
                // If the named child is missing, the node has no children, even though the item
                // itself has some.
                if (newnode != null) return newnode.OrderedChilds;
            }

            return null;
        }

        private bool HasChildren(TreeListViewNode parent)
        {
            // The root always counts as having children, so the first build runs without checking
            // the model.
            if (ReferenceEquals(parent, Root))
                return true;

            if (!ShowChilds)
                return false;

            var item = parent.Tag as ItemInstance;
            return item != null && !item.Disposed && item.HasChilds;
        }

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
