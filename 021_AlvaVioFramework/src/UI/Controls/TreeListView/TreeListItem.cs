/*
 * A row container for TreeList that holds its TreeListViewNode, mirrors mouse hover onto the
 * node's ItemInstance, and gives the Left and Right keys tree behavior. Focus moves go through
 * ChangeFocus, which focuses a generated container at once or leaves the node in the tree's
 * PendingFocusNode for TreeList to focus once containers are generated.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    public class TreeListItem : ListViewItem, INotifyPropertyChanged
    {
        private TreeListViewNode _node;
        #region Properties

        public TreeListViewNode Node
        {
            get { return _node; }
            // Assigned by TreeList when it prepares this container, and raises a Node change
            // notice each time.
            internal set
            {
                _node = value;
                OnPropertyChanged("Node");
            }
        }

        #endregion

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            var item = Node?.Tag as ItemInstance;
            if (item != null)
            {
                item.IsHovered = true;
            }
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            var item = Node?.Tag as ItemInstance;
            if (item != null)
            {
                item.IsHovered = false;
            }

        }

        #region Event handlers

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (Node != null)
            {
                switch (e.Key)
                {
                    // Left collapses an expanded, expandable node and keeps focus on it; otherwise
                    // focus moves to the parent.
                    case System.Windows.Input.Key.Left:
                        e.Handled = true;

                        if (Node.IsExpanded && Node.IsExpandable)
                        {
                            Node.IsExpanded = false;
                            ChangeFocus(Node);
                        }
                        else
                        {
                            ChangeFocus(Node.Parent);
                        }
                        break;
                    // Right expands a collapsed node and keeps focus on it; on an expanded node it
                    // moves focus to the first child, if there is one.
                    case System.Windows.Input.Key.Right:
                        e.Handled = true;
                        if (!Node.IsExpanded)
                        {
                            Node.IsExpanded = true;
                            ChangeFocus(Node);
                        }
                        else
                        {
                            if (Node.Children.Count > 0)
                                ChangeFocus(Node.Children[0]);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Left and Right are always marked handled, so only other keys reach the base
            // ListViewItem handling.
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Needs node.Tree; when the row's container is not generated yet, the node is left in
        /// PendingFocusNode instead.
        /// </summary>
        private void ChangeFocus(TreeListViewNode node)
        {
            var tree = node.Tree;
            if (tree != null)
            {
                TreeListItem item = ((ItemsControl)tree).ItemContainerGenerator.ContainerFromItem(node) as TreeListItem;
                if (item != null)
                {
                    item.Focus();
                }
                else
                {
                    tree.PendingFocusNode = node;
                }
            }
        }

        #endregion

        #region PropertyChange

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
