/*
 * Wraps one ItemInstance as a bindable tree item for a PresenterService, keeping the presenter's
 * NodeByItem and VisibleNodes maps in step with the node. Initialize, called by the internal
 * constructor or again to reuse a node for another item, registers the node by item id, subscribes
 * to the item's change events, works out filter visibility and looks up the parent node. The
 * Visibility setter adds or removes the node's id in VisibleNodes. Dispose drops the subscriptions
 * and references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.Core.ViewModel.TreeViewModel
{
    public class Node : INotifyPropertyChanged, IDisposable, IWrap
    {
        protected PresenterService _presenter;
        protected ItemInstance _instance;

        /// <summary>
        /// Backing field of Visibility; writing it directly skips the VisibleNodes update and the
        /// change notification.
        /// </summary>
        public bool _visibility;

        public ItemInstance Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Joins the two names with no separator; a change to either raises DisplayName through
        /// InstanceItemPropertyChanged.
        /// </summary>
        public string DisplayName
        {
            get { return _instance.DisplayName + _instance.ExtendedDisplayName; }
        }

        public Node Parent { get; set; }

        /// <summary>
        /// Level of Nodes (indent in the tree view).
        /// </summary>
        /// <remarks>Does not account checkboxes.</remarks>
        public int Level
        {
            // Computed on each read by walking up Parent: a root counts 0 and a child of a root 1,
            // so a grandchild of a root gets 1 + 1 = 2.
            get
            {
                if (_presenter.RootNodes.Contains(this))
                    return 0;

                if (_presenter.RootNodes.Contains(Parent))
                    return 1;

                // RootNodes not initialized
                if (Parent == null)
                    return 0;

                return Parent.Level + 1;
            }
        }

        public bool Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;

                    if (value)
                        ShowNode();
                    else
                        HideNode();

                    InvokePropertyChanged("Visibility");
                }
            }
        }

        /// <summary>
        /// The ContainsKey check keeps a second show from throwing on a duplicate key.
        /// </summary>
        protected virtual void ShowNode()
        {
            if (!_presenter.VisibleNodes.ContainsKey(Instance.Id))
                _presenter.VisibleNodes.Add(Instance.Id, this);
        }

        protected virtual void HideNode()
        {
            _presenter.VisibleNodes.Remove(Instance.Id);
        }

        internal Node()
        {

        }

        /// <summary>
        /// With no filter applied every item passes; with a filter, CheckInTree decides, and a null
        /// answer counts as filtered out.
        /// </summary>
        protected bool IsVisibleOnFilters(ItemInstance inst)
        {

            if (_presenter.CheckIfFilterApplied())
            {
                bool? isFiltered = _presenter.CheckInTree(inst, inst.Parent);
                if (isFiltered ?? false) return true;
                return false;
            }

            return true;
        }

        //
        // Initialize instance for reinitializing existing node
        // To replace nodes inside a collection
        //
        public virtual void Initialize(PresenterService presenter, ItemInstance instance)
        {
            // A visible node being reinitialized drops the id of its previous item first.
            if (_visibility && _instance != null && _presenter != null)
                HideNode();

            _presenter = presenter;
            _instance = instance;
            // Removing before adding keeps a single subscription when a node is reinitialized with
            // the same item.
            _instance.ItemLinkChanged -= InstanceItemLinkChanged;
            _instance.ItemLinkChanged += InstanceItemLinkChanged;

            _instance.ItemPropertyChanged -= InstanceItemPropertyChanged;
            _instance.ItemPropertyChanged += InstanceItemPropertyChanged;

            // Overwrites any node registered earlier for the same id.
            _presenter.NodeByItem[instance.Id] = this;
            bool visible = IsVisibleOnFilters(Instance);
            // The setter below does nothing when the flag is already true, so a visible node
            // reinitialized for a new item adds the new id here, after the old id was dropped
            // above.
            if (visible && _visibility)
                ShowNode();
            Visibility = visible;

            //обход ошибки 
            if (Instance?.Parent != null)
            {
                // Parent stays null when the parent item has no registered node yet.
                IWrap tNode;
                _presenter.NodeByItem.TryGetValue(Instance.Parent.Id, out tNode);
                Parent = tNode as Node;
            }
        }

        internal Node(PresenterService presenter, ItemInstance instance)
        {
            Initialize(presenter, instance);
        }

        protected virtual void InstanceItemPropertyChanged
            (object sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == null ||
                e.PropertyType == CommonProperties.ExtendedDisplayName ||
                e.PropertyType == CommonProperties.DisplayName)
                InvokePropertyChanged("DisplayName");
        }

        protected virtual void InstanceItemLinkChanged
            (object sender, NotifyItemLinkChangedEventEventArgs e)
        {
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        internal void InvokePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Afterwards the node holds no item or presenter, and members that read them fail until
        /// Initialize is called again.
        /// </summary>
        public virtual void Dispose()
        {
            // отписка
            _instance.ItemLinkChanged -= InstanceItemLinkChanged;
            _instance.ItemPropertyChanged -= InstanceItemPropertyChanged;

            Parent = null;

            _instance = null;
            _presenter = null;
        }

        #endregion
    }
}
