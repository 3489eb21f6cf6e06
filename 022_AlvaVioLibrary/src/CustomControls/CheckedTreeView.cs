/*
 * Wraps each element of the input Items collection in a CheckedTreeData and shows the wrappers in
 * a WPF tree (Trees, roots only). It also keeps a flat list (TreeItems) that is used for lookup by
 * element, for selection and for name filtering. Changes to Items take effect only after the first
 * layout pass with a nonzero size. Selection requests for elements that have no wrapper yet are
 * queued and replayed after the next Items update. Changes to the internal TreeSelectedItems
 * collection are copied into the bindable Selected collection, and EndUpdate pushes Selected back
 * to its binding source.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlvaVio.Library.CustomControls
{
    public partial class CheckedTreeView : UserControl, ICheckedTreeOwner, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region Dependency properties

        /// <summary>
        /// Trees holds only root wrappers and becomes the ItemsSource of Tree in the constructor.
        /// Every property here shares OnPropertyChanged, which picks its action by property name.
        /// </summary>
        private static readonly DependencyProperty TreesProperty =
            DependencyProperty.Register("Trees", typeof(CheckedTreeDataCollection), typeof(CheckedTreeView), 
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Replacing Items only moves the CollectionChanged subscription (see ItemsChanged). Trees
        /// are built or dropped only by that collection's add and remove events and by the
        /// first-layout replay.
        /// </summary>
        public static DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(ITreeViewElementCollection), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Toggling FiltrEnabled reruns FilterByName with the current text. While it is false,
        /// ContainsInFilter accepts every node, so refiltering makes all nodes visible again.
        /// </summary>
        public static DependencyProperty FiltrEnabledProperty =
            DependencyProperty.Register("FiltrEnabled", typeof(bool), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Assigning a non-null collection to Selected runs SetSelection against it. Its contents
        /// are also updated from TreeSelectedItems by SelectedItems_CollectionChanged.
        /// </summary>
        public static DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(ITreeViewElementCollection), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// When true, AddPlainChilds also puts nodes that have children into TreeItems, so Select,
        /// Deselect and FilterByName can reach them directly.
        /// </summary>
        public static DependencyProperty SelectRootsProperty =
            DependencyProperty.Register("SelectRoots", typeof(bool), typeof(CheckedTreeView),
            new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// Chooses which ITreeNodeVisibility flag CanDisplay reads: ShowInJournal when true,
        /// ShowInTrend when false.
        /// </summary>
        public static DependencyProperty IsJournalProperty =
            DependencyProperty.Register("IsJournal", typeof(bool), typeof(CheckedTreeView),
            new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// TreeItems is keyed by the wrapped element. Select, Deselect and SetSelection can only
        /// act on elements that have a wrapper in it.
        /// </summary>
        private static readonly DependencyProperty TreeItemsProperty =
            DependencyProperty.Register("TreeItems", typeof(CheckedTreeDataCollection), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        private static readonly DependencyProperty TreeSelectedItemsProperty =
            DependencyProperty.Register("TreeSelectedItems", typeof(ITreeViewElementCollection), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// When ShowAll is true, CanDisplay returns true for every element, whatever its visibility
        /// flags.
        /// </summary>
        private static readonly DependencyProperty ShowAllProperty =
            DependencyProperty.Register("ShowAll", typeof(bool), typeof(CheckedTreeView),
            new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        ///     Тогда когда дело касается Journal-а, тогда будут отображаться только те узлы, которые имеют соответствующее отображение.
        /// Иными словами - если есть запись Items="Chnl=1" она будет присутствовать в журналах. А если Items="Chnl=1&amp;Editable=true" - не будет
        /// </summary>
        public bool ShowAll
        {
            get
            {
                return (bool)GetValue(ShowAllProperty);
            }
            set
            {
                SetValue(ShowAllProperty, value);
            }
        }
        
        public bool IsJournal
        {
            get
            {
                return (bool)GetValue(IsJournalProperty);
            }
            set
            {
                SetValue(IsJournalProperty, value);
            }
        }

        public ITreeViewElementCollection Items
        {
            get
            {
                return GetValue(ItemsProperty) as ITreeViewElementCollection;
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public ITreeViewElementCollection Selected
        {
            get
            {
                return GetValue(SelectedProperty) as ITreeViewElementCollection;
            }
            set
            {
                SetValue(SelectedProperty, value);
            }
        }

        public CheckedTreeDataCollection Trees
        {
            get
            {
                return GetValue(TreesProperty) as CheckedTreeDataCollection;
            }
            set
            {
                SetValue(TreesProperty, value);
            }
        }

        public bool SelectRoots
        {
            get
            {
                return (bool)GetValue(SelectRootsProperty);
            }
            set
            {
                SetValue(SelectRootsProperty, value);
            }
        }

        public bool FiltrEnabled
        {
            get
            {
                return (bool)GetValue(FiltrEnabledProperty);
            }
            set
            {
                SetValue(FiltrEnabledProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Holds elements passed to Select or GroupSelect before their wrapper existed, skipping
        /// duplicate keys. Items_CollectionChanged replays both queues after building trees and
        /// then clears them.
        /// </summary>
        ITreeViewElementCollection ToSelect = new ITreeViewElementCollection();
        ITreeViewElementCollection ToGroupSelect = new ITreeViewElementCollection();

        #region Methods

        /// <summary>
        /// With withNotify, the wrapper's Selected setter does the work. Without it, the backing
        /// field is set directly and the element is added to TreeSelectedItems by hand, followed by
        /// UpdateGroupSelection. An element with no wrapper is queued in ToSelect.
        /// </summary>
        public void Select(ITreeViewElement Data, bool withNotify = true)
        {
            if (_disposed) return;

            if (Data == null) return;

            if (TreeItems.Contains(Data))
            {
                if (withNotify)
                    TreeItems[Data].Selected = true;
                else
                {
                    TreeItems[Data]._selected = true;
                    // The duplicate check looks at Selected, which the TreeSelectedItems handler
                    // fills, so an element whose key is already mirrored there is not added a
                    // second time.
                    if (!Selected.Contains((int)Data.GetKey()))
                    {
                        TreeSelectedItems.Add(Data);
                        TreeItems[Data].UpdateGroupSelection();
                    }
                }
            }                
            else 
                if (!ToSelect.Contains((int)Data.GetKey()))
                    ToSelect.Add(Data);

        }

        /// <summary>
        /// withNotify is not read. An existing wrapper gets UpdateFullGroupNotify, and a missing
        /// one is queued for the next Items update.
        /// </summary>
        public void GroupSelect(ITreeViewElement Data, bool withNotify = true)
        {
            if (_disposed) return;

            if (Data == null) return;

            if (TreeItems.Contains(Data))
            {
                TreeItems[Data].UpdateFullGroupNotify();
            }
            else 
                if (!ToGroupSelect.Contains((int)Data.GetKey()))
                    ToGroupSelect.Add(Data);
        }


        /// <summary>
        /// Unlike Select, this has no null check and does not queue missing elements. Removing the
        /// key from TreeSelectedItems also removes it from Selected through
        /// SelectedItems_CollectionChanged, unless suspended is set.
        /// </summary>
        public void Deselect(ITreeViewElement Data, bool withNotify = true)
        {
            if (_disposed) return;

            if (TreeItems.Contains(Data))
            {
                if (withNotify)
                    TreeItems[Data].GroupSelected = false;
                else
                {
                    TreeItems[Data]._selected = false;
                    TreeItems[Data]._groupSelected = false;
                }

                TreeSelectedItems.Remove((int)Data.GetKey());                                
            }
        }

        /// <summary>
        /// Overload for a wrapper: the key comes from the wrapped Data. With notify, only Selected
        /// is cleared here, not GroupSelected as in the element overload.
        /// </summary>
        public void Deselect(CheckedTreeData Data, bool withNotify = true)
        {
            if (_disposed) return;

            if (TreeItems.Contains(Data))
            {
                if (withNotify)
                    Data.Selected = false;
                else
                    Data._selected = false;

                TreeSelectedItems.Remove((int)Data.Data.GetKey());
            }
        }

        /// <summary>
        /// While suspended is true, changes to TreeSelectedItems are not copied into Selected. When
        /// this runs from SelectedChanged, Data is the new Selected collection being enumerated.
        /// Elements without a wrapper are skipped, not queued.
        /// </summary>
        public void SetSelection(ITreeViewElementCollection Data)
        {
            if (_disposed) return;

            suspended = true;

            foreach (CheckedTreeData item in TreeItems)
            {
                item.Selected = false;
            }

            foreach (ITreeViewElement item in Data)
            {
                if (TreeItems.Contains(item))
                    TreeItems[item].Selected = true;
            }

            suspended = false;           
        }

        /// <summary>
        /// Сбрасывает содержимое ITreeViewElementCollection Selected и CheckedTreeDataCollection Trees.
        /// </summary>
        public void Clear()
        {
            if (_disposed) return;

            if (Trees != null)
                Trees.Clear();

            if (Selected != null)
                Selected.Clear();

            // Clearing TreeSelectedItems raises a Reset, and SelectedItems_CollectionChanged
            // answers it by clearing Selected, unless suspended is set.
            if (TreeSelectedItems != null)
                TreeSelectedItems.Clear();

            if (TreeItems != null)
                TreeItems.Clear();
        }

        /// <summary>
        /// Adds the root wrapper to Trees, then flattens its subtree into TreeItems. TreeItems
        /// change listeners are notified only after the flat list is complete.
        /// </summary>
        public void AddTree(ITreeViewElement item)
        {
            if (_disposed) return;

            var data = new CheckedTreeData(this, null, item);
            Trees.Add(data);

            AddPlainChilds(data);

            NotifyPropertyChanged("TreeItems");

            CheckedTreeData.GetChildren(data);
        }

        /// <summary>
        /// Walks the subtree depth first. Example: root A has children B (a leaf) and C, and C has
        /// a child D. With SelectRoots false, TreeItems gains B and D; with SelectRoots true, it
        /// gains A, B, C and D.
        /// </summary>
        private void AddPlainChilds(CheckedTreeData data)
        {
            if (_disposed) return;

            if (data.Childs.Count() == 0 || SelectRoots)
            {
                TreeItems.Add(data);
            }

            foreach (var item in data.Childs)
            {
                AddPlainChilds(item);
            }

            
        }

        /// <summary>
        /// Removes every node of the subtree by its element, whatever SelectRoots was when the
        /// subtree was added.
        /// </summary>
        private void RemovePlainChilds(CheckedTreeData data)
        {
            if (_disposed) return;

            TreeItems.Remove(data.Data);

            foreach (var item in data.Childs)
            {
                RemovePlainChilds(item);
            }
        }

        /// <summary>
        /// Matches roots by Equals on the wrapped element. The lazy Where query is copied into a
        /// list first, because removing from Trees while enumerating that query would break the
        /// enumeration.
        /// </summary>
        public void RemoveTree(ITreeViewElement item)
        {
            if (_disposed) return;

            var datas = Trees.Where(c => c.Data.Equals(item));

            List<CheckedTreeData> tempdatas = new List<CheckedTreeData>();
            foreach (var item2 in datas)
            {
                tempdatas.Add(item2);
            }

            foreach (var data in tempdatas)
            {
                Trees.Remove(data.Data);
                RemovePlainChilds(data);
            }
        }

        #endregion

        /// <summary>
        /// The property setters below run OnPropertyChanged, so assigning Items also subscribes
        /// Items_CollectionChanged to this default collection through ItemsChanged.
        /// </summary>
        public CheckedTreeView()
        {
            TreeItems = new CheckedTreeDataCollection();
            Trees = new CheckedTreeDataCollection();
            Items = new ITreeViewElementCollection();
            Selected = new ITreeViewElementCollection();
            TreeSelectedItems = new ITreeViewElementCollection();

            // This is the only subscription to TreeSelectedItems, so assigning a new collection to
            // that property later leaves the handler on the old one.
            TreeSelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
            LayoutUpdated += CheckedTreeView_LayoutUpdated;

            InitializeComponent();

            // Tree is created by InitializeComponent, so ItemsSource can only be set after that
            // call.
            Tree.ItemsSource = Trees;
        }

        /// <summary>
        /// LayoutUpdated fires repeatedly, and passes with a 0×0 size are ignored. The first sized
        /// pass sets layoutApplied, unsubscribes so this runs only once, and builds trees for
        /// everything already in Items, because Items_CollectionChanged ignored all earlier
        /// changes.
        /// </summary>
        private void CheckedTreeView_LayoutUpdated(object sender, EventArgs e)
        {
            if (RenderSize.Width == 0 && RenderSize.Height == 0)
                return;

            layoutApplied = true;
            LayoutUpdated -= CheckedTreeView_LayoutUpdated;
            Items_CollectionChanged(null, Items);            
        }        

        public ITreeViewElementCollection TreeSelectedItems
        {
            get
            {
                return GetValue(TreeSelectedItemsProperty) as ITreeViewElementCollection;
            }
            set
            {
                SetValue(TreeSelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// Вариант CheckedTreeData Trees но уже состоящий из одноуровневых элементов. 
        /// </summary>
        public CheckedTreeDataCollection TreeItems 
        { 
            get
            {
                return GetValue(TreeItemsProperty) as CheckedTreeDataCollection;
            }
            set
            {
                SetValue(TreeItemsProperty, value);
            }
        }

        /// <summary>
        /// Отписка от всех событий и обнуление internal и dependency свойств.
        /// Код должен быть устойчивым к многократому выполнению.
        /// Диспоузинг избавляет от странного поведения при других испльзовниях контрола :
        /// после того как строится граф объектов ,в котором присутствует контрол,
        /// NotifyPropertyChanged продолжает вызываться, обращаясь к свойствам завершенного соединения, тем самым продолжая его жить, 
        /// поэтому нужен правильный диспоузинг(отсоединение объекта из граф объектов)
        /// Данные КОСТЫЛИ сделаны из соображений - Времени.
        /// </summary>
        public void Dispose()
        {
            // Setting _disposed before nulling the properties makes OnPropertyChanged return
            // early, so ItemsChanged does not run and the Items handler is removed explicitly here
            // instead. Repeated calls do nothing.
            if (_disposed) return;

            _disposed = true;

            // Bindings are cleared first, so the nulls assigned below replace local values only.
            BindingOperations.ClearAllBindings(this);

            if (Items != null)
                Items.CollectionChanged -= Items_CollectionChanged;

            if (Items != null)
                TreeSelectedItems.CollectionChanged -= SelectedItems_CollectionChanged;

            ToSelect = null;

            Trees = null;
            Items = null;
            Selected = null;
            TreeSelectedItems = null;
        }

        #region Filter

        /// <summary>
        /// Upper-cases the text of the NameFilter box; FilterByName upper-cases it again.
        /// </summary>
        public string Filter
        {
            get 
            { 
                return NameFilter.Text.ToUpper(); 
            }
        }

        /// <summary>
        /// A plain field, not a dependency property. The setter refilters at once when filtering is
        /// enabled.
        /// </summary>
        private bool _strictFilter;
        public bool StrictFilter
        {
            get
            {
                return _strictFilter;
            }
            set
            {
                _strictFilter = value;
                if(!_disposed)
                    if (FiltrEnabled)
                        FilterByName(Filter);
            }
        }

        /// <summary>
        /// First pass: every TreeItems node is hidden and sorted into leaves and nodes with
        /// descendants. Then matching leaves, followed by matching groups, are shown together with
        /// all their ancestors through Parent. Example: with filter "PUMP" (not strict), leaf "Pump
        /// 2" under "Station" shows both nodes, and a sibling "Valve" stays hidden.
        /// </summary>
        public void FilterByName(string s)
        {
            if (_disposed) return;

            s = s.ToUpper();

            List<CheckedTreeData> plain = new List<CheckedTreeData>();
            List<CheckedTreeData> groups = new List<CheckedTreeData>();

            // всем ставим видимость false
            foreach (var item in TreeItems)
            {
                if (item.AllChilds.Count == 0)
                    plain.Add(item);
                else
                    groups.Add(item);

                item.Visible = false;
            }

            foreach (var item in plain)
            {
                var res = ContainsInFilter(item, s);

                // A null result (a group that does not match) and false are treated alike. Such a
                // node stays hidden unless a matching descendant revealed it.
                if (res.HasValue)
                    if (res.Value)
                    {
                        item.Visible = true;
                        var parent = item.Parent;

                        while (parent != null)
                        {
                            parent.Visible = true;
                            parent = parent.Parent;
                        }
                    }                        
            }

            foreach (var item in groups)
            {
                var res = ContainsInFilter(item, s);

                if (res.HasValue)
                    if (res.Value)
                    {
                        item.Visible = true;
                        var parent = item.Parent;

                        while (parent != null)
                        {
                            parent.Visible = true;
                            parent = parent.Parent;
                        }
                    }
            }
        }

        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NameFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_disposed) return;

            if (FiltrEnabled)
                FilterByName(Filter);
        }

        /// <summary>
        /// Returns true when filtering is off, the filter is empty, or the upper-cased name
        /// matches: exactly when StrictFilter is set, as a substring otherwise. The filter is
        /// expected to be upper case already. Example: in strict mode "PUMP" gives true for "Pump"
        /// and false for the leaf "Pump 2". A node that does not match gets null if it has
        /// descendants and false if it does not.
        /// </summary>
        public bool? ContainsInFilter(CheckedTreeData data, string filter)
        {
            if (StrictFilter)
            {
                if (!FiltrEnabled || filter == "" || data.Name.ToUpper() == filter
                    )
                    return true;                  
            }
            else
            {
                if (!FiltrEnabled || filter == "" || data.Name.ToUpper().Contains(filter)
                    )
                    return true;
            }

            if (data.AllChilds.Count != 0)
                return null;

            return false;
        }

        private void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(s));
        }

        private void NameFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_disposed) return;

            
        }

        /// <summary>
        /// internalchange is set only while EndUpdate writes Selected back to its source, and
        /// during that write all callbacks and PropertyChanged are skipped. Otherwise, after the
        /// name-specific action, PropertyChanged is raised with the dependency property's name.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            var c = (CheckedTreeView)d;
            if (c.internalchange)
                return;
            if (c._disposed) return;
            if (e.Property.Name == "Selected")
                c.SelectedChanged(e);
            if (e.Property.Name == "Items")
                c.ItemsChanged(e);
            if (e.Property.Name == "FiltrEnabled")
                c.FilterByName(c.Filter);

            c.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// A null Selected is ignored, so existing checks stay as they are.
        /// </summary>
        private void SelectedChanged(DependencyPropertyChangedEventArgs e)
        {
            if (_disposed) return;

            if (e.NewValue != null)
                SetSelection(e.NewValue as ITreeViewElementCollection);
        }

        /// <summary>
        /// Only moves the handler. The trees already built from the old collection are left in
        /// place.
        /// </summary>
        private void ItemsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (_disposed) return;

            if (e.OldValue != null)
                (e.OldValue as ITreeViewElementCollection).CollectionChanged -= Items_CollectionChanged;
            if (e.NewValue != null)
                (e.NewValue as ITreeViewElementCollection).CollectionChanged += Items_CollectionChanged;
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Items_CollectionChanged(e.OldItems as IEnumerable<ITreeViewElement>, e.NewItems as IEnumerable<ITreeViewElement>);
        }      

        /// <summary>
        /// Обработка изменения входной коллекции элементов дерева.
        /// </summary>
        private void Items_CollectionChanged(IEnumerable<ITreeViewElement> oldItems, IEnumerable<ITreeViewElement> newItems)
        {
            // Before the first sized layout, changes are dropped, not stored. The layout handler
            // later replays the whole of Items. ToArray snapshots guard against the collections
            // changing during removal and addition.
            if (_disposed) return;

            if (!layoutApplied)
                return;

            if (oldItems != null)
                foreach (var item in oldItems.ToArray())
                {
                    RemoveTree(item);
                }
            if (newItems != null)
                foreach (var item in newItems.ToArray())
                {
                    AddTree(item);
                }          


            
            // Queued requests run with withNotify false, and then every wrapper is told that
            // Selected changed, in one pass. An element that still has no wrapper is queued again
            // by Select during this loop, but the Clear below drops it, so a request survives only
            // one update.
            foreach (var item in ToSelect.ToArray())
            {
                Select(item, false);
            }
            foreach (var item in ToGroupSelect.ToArray())
            {
                GroupSelect(item, false);
            }

            foreach (var item in TreeItems)
            {
                item.NotifyPropertyChanged("Selected");                
            }
            

            ToSelect.Clear();
            ToGroupSelect.Clear();
        }

        /// <summary>
        /// Раз TreeSelectedItems - эта та же самая коллекция, что и Selected , то метод синхронизирует коллекции
        /// Selected - выделенные
        /// TreeSelected - то , что выделено программно
        /// </summary>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Copies changes to TreeSelectedItems into Selected by key. A Reset clears Selected
            // completely, removed keys are deleted, and added elements are inserted only if their
            // key is absent, so no key appears twice from this path.
            if (_disposed) return;

            if (suspended)
                return;

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Selected.Clear();
                return;
            }

            if (e.OldItems != null)
            foreach (var item in e.OldItems)
            {
                Selected.Remove((int)(item as ITreeViewElement).GetKey());
            }
            if (e.NewItems != null)
            foreach (var item in e.NewItems)
            {
                if (!Selected.Contains((int)(item as ITreeViewElement).GetKey()))
                    Selected.Add(item as ITreeViewElement);
            }
        }

        #region BeginUpdate/EndUpdate

        /// <summary>
        /// Set only around UpdateSource in EndUpdate, so that OnPropertyChanged ignores any change
        /// it causes.
        /// </summary>
        bool internalchange = false;
        bool layoutApplied = false;
        bool _disposed = false;
        /// <summary>
        /// While true, SelectedItems_CollectionChanged ignores every change. SetSelection sets it
        /// around its pass.
        /// </summary>
        public bool suspended = false;

        /// <summary>
        /// The first BeginUpdate caller owns the batch. Example: if wrapper A calls BeginUpdate and
        /// then B calls BeginUpdate and EndUpdate, B's calls change nothing, and only A's EndUpdate
        /// writes Selected to its source.
        /// </summary>
        private bool _updating;
        CheckedTreeData _updateSender;

        public void BeginUpdate(CheckedTreeData sender)
        {
            if (_updating == false)
            {
                _updating = true;
                _updateSender = sender;
            }
        }

        public void EndUpdate(CheckedTreeData sender)
        {
            if (sender == _updateSender)
            {
                _updating = false;
                internalchange = true;
                // The expression is null when Selected has no binding, and then nothing is
                // written.
                var b = this.GetBindingExpression(SelectedProperty);
                if (b != null)
                    b.UpdateSource();
                internalchange = false;
            }            
        }

        #endregion

        /// <summary>
        /// A null element, or one that does not implement ITreeNodeVisibility, is always
        /// displayable. Example: with IsJournal true, ShowInJournal false and ShowAll false, the
        /// result is false.
        /// </summary>
        public bool CanDisplay(ITreeViewElement item)
        {
            if (item == null)
                return true;

            if (IsJournal)
            {
                if (!(item is ITreeNodeVisibility)    ||
                    ((ITreeNodeVisibility)item).ShowInJournal ||
                    ShowAll
                    )
                    return true;
            }
            else
            {
                if (!(item is ITreeNodeVisibility)  ||
                    ((ITreeNodeVisibility)item).ShowInTrend ||
                    ShowAll
                    )
                    return true;
            }
            return false;
        }        

        #region EventHandlers

        /// <summary>
        /// The handlers below forward the original sender and arguments to these events and change
        /// no state in the control.
        /// </summary>
        public event RoutedEventHandler CheckBoxCheckedHandler;
        public event RoutedEventHandler CheckBoxUnCheckedHandler;
        public event RoutedEventHandler GroupCheckBoxCheckedHandler;
        public event RoutedEventHandler GroupCheckBoxUnCheckedHandler;
        public event RoutedEventHandler SelectNodeTextHandler;

        private void Check_OnChecked(object sender, RoutedEventArgs e)
        {
            if (CheckBoxCheckedHandler != null)
                CheckBoxCheckedHandler(sender, e);
        }

        private void Check_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CheckBoxUnCheckedHandler != null)
                CheckBoxUnCheckedHandler(sender, e);
        }

        private void GroupSelected_OnChecked(object sender, RoutedEventArgs e)
        {
            if (GroupCheckBoxCheckedHandler != null)
                GroupCheckBoxCheckedHandler(sender, e);
        }

        private void GroupSelected_UnChecked(object sender, RoutedEventArgs e)
        {
            if (GroupCheckBoxUnCheckedHandler != null)
                GroupCheckBoxUnCheckedHandler(sender, e);
        }

        private void NodeText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectNodeTextHandler != null)
                SelectNodeTextHandler(sender, e);
        }

        /// <summary>
        /// Delegates to each root wrapper, which is responsible for its own subtree.
        /// </summary>
        public void ExpandAll(bool value)
        {
            foreach (var item in Trees)
            {
                item.ExpandAll(value);
            }
        }

        #endregion
    }
}
