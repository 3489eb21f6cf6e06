using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис представления элементов визуального экземпляра (дерево, список): фильтры представления
    /// и скрытие/показ дочерних элементов узла. Узлы строит наследник (TreeViewPresenterService).
    /// </summary>
    public abstract class PresenterService : Core.Services.Visual.VisualService, INotifyPropertyChanged, IDisposable
    {
        private FilterCollection _filters = new FilterCollection();
        private Filter _selectedFilter;
        private bool _filterEnabled;

        /// <summary>
        /// Фильтры представления
        /// </summary>
        public FilterCollection Filters
        {
            get { return _filters; }
            set
            {
                _filters = value ?? new FilterCollection();
                OnPropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Выбранный фильтр
        /// </summary>
        public virtual Filter SelectedFilter
        {
            get { return _selectedFilter; }
            set
            {
                if (_selectedFilter == value) return;
                _selectedFilter = value;
                OnPropertyChanged("SelectedFilter");
                SetFiltering();
            }
        }

        /// <summary>
        /// Фильтрация включена
        /// </summary>
        public virtual bool FilterEnabled
        {
            get { return _filterEnabled; }
            set
            {
                if (_filterEnabled == value) return;
                _filterEnabled = value;
                OnPropertyChanged("FilterEnabled");
                SetFiltering();
            }
        }

        /// <summary>
        /// Применяет выбранный фильтр к представлению: без фильтра показываются все узлы, с фильтром
        /// - узлы, прошедшие фильтр, вместе с их родителями (FilteredNodes)
        /// </summary>
        protected virtual void SetFiltering()
        {
            FilteredNodes.Clear();
            var roots = RootNodes.ToArray();
            if (!CheckIfFilterApplied())
            {
                foreach (var node in NodeByItem.Values.OfType<Node>().ToArray())
                    node.Visibility = true;
                return;
            }
            // true - элемент прошёл фильтр, false - показывается как предок прошедшего, null - скрыт
            var filterstate = new Dictionary<ItemInstance, bool?>();
            var nodes = NodeByItem.Values.OfType<Node>().ToArray();
            foreach (var node in nodes)
                filterstate[node.Instance] = CheckInTree(node.Instance, node.Instance.Parent) == true ? true : (bool?)null;
            foreach (var node in nodes.Where(n => filterstate[n.Instance] == true))
                for (var parent = node.Parent; parent != null && filterstate.ContainsKey(parent.Instance) && filterstate[parent.Instance] == null; parent = parent.Parent)
                    filterstate[parent.Instance] = false;
            foreach (var root in roots)
            {
                HideChilds(root);
                ShowChilds(root, filterstate);
            }
        }

        #region nodes

        /// <summary>
        /// Узлы по идентификатору элемента
        /// </summary>
        public Dictionary<long, IWrap> NodeByItem { get; } = new Dictionary<long, IWrap>();

        /// <summary>
        /// Видимые узлы по идентификатору элемента
        /// </summary>
        public Dictionary<long, Node> VisibleNodes { get; } = new Dictionary<long, Node>();

        /// <summary>
        /// Корневые узлы представления
        /// </summary>
        public ObservableCollection<Node> RootNodes { get; } = new ObservableCollection<Node>();

        /// <summary>
        /// Элементы, по которым построены корневые узлы
        /// </summary>
        public readonly PresenterRootsCollection _originalRoots = new PresenterRootsCollection();

        /// <summary>
        /// Узлы, показанные фильтром
        /// </summary>
        public List<Node> FilteredNodes { get; } = new List<Node>();

        /// <summary>
        /// Связь, по которой строится иерархия
        /// </summary>
        public LinkType HierarchyLink { get; protected set; }

        /// <summary>
        /// Узлы, которые надо раскрыть после построения дерева
        /// </summary>
        protected ExpandedNodes nodesToExpand;

        public Node FindNode(ItemInstance instance)
        {
            if (instance == null) return null;
            IWrap node;
            NodeByItem.TryGetValue(instance.Id, out node);
            return node as Node;
        }

        public void RemoveFromCache(ItemInstance instance)
        {
            if (instance == null) return;
            NodeByItem.Remove(instance.Id);
            VisibleNodes.Remove(instance.Id);
        }

        /// <summary>
        /// Освобождает узлы представления
        /// </summary>
        public void Dispose()
        {
            ClearNodes();
            Disposed = true;
        }

        private void ClearNodes()
        {
            foreach (var node in RootNodes.ToArray())
                node.Dispose();
            RootNodes.Clear();
            NodeByItem.Clear();
            VisibleNodes.Clear();
            _originalRoots.Clear();
        }

        /// <summary>
        /// Строит корневые узлы по элементам и связи иерархии
        /// </summary>
        public virtual void UpdatePresenter(ItemInstanceCollection rootNodes, LinkType link)
        {
            HierarchyLink = link;
            ClearNodes();
            if (rootNodes != null)
                foreach (var inst in rootNodes)
                {
                    _originalRoots.Add(inst);
                    RootNodes.Add(CreateNode(inst));
                }
            OnPropertyChanged("RootNodes");
            SetFiltering();
        }

        protected virtual Node CreateNode(ItemInstance instance)
        {
            var node = new Node();
            node.Initialize(this, instance);
            return node;
        }

        /// <summary>
        /// Перестраивает представление по корням и связи текущего состояния
        /// </summary>
        public void UpdatePresenterByConditions()
        {
            var roots = new ItemInstanceCollection();
            roots.AddRange(RootNodes.Select(c => c.Instance).Where(c => c != null));
            UpdatePresenter(roots, HierarchyLink);
        }

        /// <summary>
        /// Перестраивает представление позже, в очереди диспетчера
        /// </summary>
        public void UpdatePresenterByConditionsLazy()
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(UpdatePresenterByConditions));
        }

        protected virtual void LoadNode(Node node)
        {
        }

        protected virtual void LoadNode(ItemInstance inst)
        {
        }

        protected virtual void ShowChilds(Node node, Dictionary<ItemInstance, bool?> filterstate)
        {
            if (filterstate[node.Instance] == null) return;
            node.Visibility = true;
            if (!FilteredNodes.Contains(node))
                FilteredNodes.Add(node);
        }

        protected virtual void HideChilds(Node node)
        {
            node.Visibility = false;
        }

        #endregion

        #region filtering

        /// <summary>
        /// Режим поиска по строке (FilteringString) вместо фильтров
        /// </summary>
        public bool IsFilteringMode { get; set; }

        public string FilteringString { get; set; }

        /// <summary>
        /// Показывать отфильтрованные элементы плоской таблицей
        /// </summary>
        public bool FilterTableView { get; set; }

        /// <summary>
        /// Элементы отфильтрованных узлов в порядке показа
        /// </summary>
        public IEnumerable<ItemInstance> FilteredInstances
        {
            get { return FilteredNodes.Select(c => c.Instance); }
        }

        /// <summary>
        /// Конфигурация сервиса (условия и фильтры представления)
        /// </summary>
        public ConditionsConfig Config
        {
            get { return ServiceConfig as ConditionsConfig; }
        }

        /// <summary>
        /// Действующие фильтры: включённые фильтры конфигурации и выбранный при включённой фильтрации
        /// </summary>
        protected IEnumerable<Filter> ActiveFilters
        {
            get
            {
                var conf = Config;
                if (conf?.Filters != null)
                    foreach (var f in Filter.GetActiveFilters(conf.Filters))
                        yield return f;
                if (FilterEnabled && SelectedFilter != null)
                    yield return SelectedFilter;
            }
        }

        public bool CheckIfFilterApplied()
        {
            return ActiveFilters.Any();
        }

        /// <summary>
        /// true - элемент проходит все действующие фильтры, false - не проходит, null - скрыт
        /// </summary>
        public bool? CheckInTree(ItemInstance inst, ItemInstance parent)
        {
            foreach (var filter in ActiveFilters)
            {
                var res = filter.CheckInTree(inst);
                if (res != true) return res;
            }
            return true;
        }

        protected virtual string GetFilterPanelType()
        {
            return null;
        }

        #endregion

        #region context

        public ExpandedNodes SaveContext()
        {
            return OnSaveContext();
        }

        public void RestoreContext(ExpandedNodes nodes)
        {
            // до построения дерева запоминаем, узлы раскроются в UpdatePresenter
            nodesToExpand = nodes;
            OnRestoreContext(nodes);
        }

        public virtual ExpandedNodes OnSaveContext()
        {
            return null;
        }

        public virtual void OnRestoreContext(ExpandedNodes exnode)
        {
        }

        #endregion

        #region navigation

        protected SelectionService SelectionService
        {
            get { return VisualInstance?.ProjectInstance?.GetService<SelectionService>(); }
        }

        public bool CanExecuteCommand(string command)
        {
            return CanExecuteCommand(command, null);
        }

        /// <summary>
        /// Визуальный экземпляр узла элемента
        /// </summary>
        protected VisualInstance VisForNode(ItemInstance inst)
        {
            return SelectionService.FindVisualInstancesForItemInstance(VisualInstance, inst);
        }

        protected virtual ItemInstance GetParent(ItemInstance inst)
        {
            return FindNode(inst)?.Parent?.Instance ?? inst.Parent;
        }

        public virtual ItemInstance NextSibling(SelectionService serv, ItemInstance sel, bool OnlyTest,
            bool CanSelectNextParent, bool CanSelectChilds, bool ExpandClosedNode, bool TestClosedNodes,
            SelectionTypes selectionType)
        {
            return sel;
        }

        public virtual ItemInstance SelectPrevSibling(SelectionService serv, ItemInstance sel, bool onlyTest,
            bool canSelectNextParent, bool testClosedNodes, SelectionTypes selectionType)
        {
            return sel;
        }

        public virtual ItemInstance SelectPrevNode(SelectionService serv, ItemInstance sel, bool onlyTest,
            bool canSelectNextParent, bool testClosedNodes, SelectionTypes selectionType)
        {
            return sel;
        }

        private bool IsVisible(ItemInstance inst)
        {
            var node = FindNode(inst);
            return node != null && node.Visibility;
        }

        /// <summary>
        /// Следующий видимый узел: невидимые (скрытые фильтром) пропускаются
        /// </summary>
        public ItemInstance NextVisibleSibling(SelectionService serv, ItemInstance sel, bool OnlyTest,
            bool CanSelectNextParent, bool CanSelectChilds, bool ExpandClosedNode, bool TestClosedNodes,
            SelectionTypes selectionType)
        {
            var cur = sel;
            while (true)
            {
                var next = NextSibling(serv, cur, true, CanSelectNextParent, CanSelectChilds, ExpandClosedNode, TestClosedNodes, selectionType);
                if (next == null || next == cur) return next;
                cur = next;
                if (IsVisible(cur)) break;
                // скрытые дочерние не обходим
                CanSelectChilds = false;
            }
            if (!OnlyTest)
                serv.SetCurrentVisuals(new[] { VisForNode(cur) }, selectionType, true);
            return cur;
        }

        /// <summary>
        /// Предыдущий видимый узел: невидимые (скрытые фильтром) пропускаются
        /// </summary>
        public ItemInstance SelectPrevVisibleNode(SelectionService serv, ItemInstance sel, bool onlyTest,
            bool canSelectNextParent, bool testClosedNodes, SelectionTypes selectionType)
        {
            var cur = sel;
            while (true)
            {
                var prev = SelectPrevNode(serv, cur, true, canSelectNextParent, testClosedNodes, selectionType);
                if (prev == null || prev == cur) return prev;
                cur = prev;
                if (IsVisible(cur)) break;
            }
            if (!onlyTest)
                serv.SetCurrentVisuals(new[] { VisForNode(cur) }, selectionType, true);
            return cur;
        }

        public virtual void ScrollTo(ItemInstance item)
        {
            if (item == null) return;
            (VisForNode(item)?.VisualCreator?.VisualElement as System.Windows.FrameworkElement)?.BringIntoView();
        }


        /// <summary>
        /// Клавиши редактора дерева (KeyEventArgs, передаются элементом управления); обрабатывает
        /// представление с узлами
        /// </summary>
        public virtual void PreviewKeyDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Предварительная обработка выделения (SelectEvents, вызывается ItemSelectionService до
        /// выделения); обрабатывает представление с узлами
        /// </summary>
        public virtual void SelectPreview(object sender, EventArgs e)
        {
        }

        protected virtual void OnSelectionChanged()
        {
        }

        #endregion

        /// <summary>
        /// Скрывает дочерние элементы узла элемента
        /// </summary>
        public abstract void HideChildTree(ItemInstance instance);

        /// <summary>
        /// Показывает дочерние элементы узла элемента
        /// </summary>
        public abstract void ShowChildTree(ItemInstance instance);

        /// <summary>
        /// Показаны ли дочерние элементы узла элемента
        /// </summary>
        public abstract bool IsChildTreeShown(ItemInstance instance);

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            NotifyPropertyChanged(this, property, PropertyChanged);
        }
    }

    /// <summary>
    /// Корневые элементы представления; ResetCollection оповещает об их полном обновлении
    /// </summary>
    public class PresenterRootsCollection : ObservableCollection<ItemInstance>
    {
        public void ResetCollection()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// Сервис представления с узлами типа TNode
    /// </summary>
    public abstract class PresenterService<TNode> : PresenterService where TNode : Node, new()
    {
        /// <summary>
        /// Первый корневой узел
        /// </summary>
        public TNode Root
        {
            get { return RootNodes.FirstOrDefault() as TNode; }
        }

        protected override Node CreateNode(ItemInstance instance)
        {
            var node = new TNode();
            node.Initialize(this, instance);
            return node;
        }

        public override void PreviewKeyDown(object sender, EventArgs e)
        {
            OnPreviewKeyDown(sender, (KeyEventArgs)e);
        }

        protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        public override void SelectPreview(object sender, EventArgs e)
        {
            OnSelectPreview(sender, (SelectEvents)e);
        }

        protected virtual void OnSelectPreview(object sender, SelectEvents e)
        {
        }
    }
}
