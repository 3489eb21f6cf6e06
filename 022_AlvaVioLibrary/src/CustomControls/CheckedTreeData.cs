/*
 * Wraps each ITreeViewElement as a bindable tree node with a three-state check (true, false, or
 * null for mixed) and keeps the shared owner's TreeSelectedItems in step with it. Children are
 * built lazily from Data.Childs and filtered by Owner.CanDisplay; each child gets the same Owner
 * and this node as Parent. Setting GroupSelected pushes the value down through visible descendants
 * with UpdateGroupChilds, then UpdateGroupSelection recomputes the mixed state upward from that
 * node to the root. Visible hides a node from Childs without removing it from AllChilds. The two
 * indexed collections at the end key nodes by element and elements by integer key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Класс, определяющий внешний вид и состояние элемента CheckedTreeView.
    /// </summary>
    [Serializable]
    public class CheckedTreeData : INotifyPropertyChanged
    {
        #region Поля и свойства

        /// <summary>
        /// Backing list for AllChilds. It stays null until the first read, then is built once and
        /// never rebuilt, so later changes to Data.Childs are not picked up.
        /// </summary>
        private List<CheckedTreeData> _childs;
        /// <summary>
        /// Raw check state. The Selected getter forces it to true whenever _groupSelected is true.
        /// </summary>
        internal bool _selected;
        /// <summary>
        /// Read through Childs, which drops nodes whose flag is false. Writing the field directly
        /// skips the notifications that Visible raises.
        /// </summary>
        public bool _visible = true;
        private System.Windows.Media.Brush _nodeColor = Brushes.Black;
        private FontWeight _nodeFontWeight = FontWeights.Normal;
        private bool _isExpanded;

        /// <summary>
        /// Владелец класса.
        /// </summary>
        public ICheckedTreeOwner Owner { get; private set; }
        /// <summary>
        /// Родительский элемент.
        /// </summary>
        public CheckedTreeData Parent { get; private set; }
        /// <summary>
        /// Источник данных.
        /// </summary>
        public ITreeViewElement Data { get; private set; }

        /// <summary>
        /// Вложенные элементы.
        /// </summary>
        public IEnumerable<CheckedTreeData> Childs => AllChilds.Where(c => c.Visible);

        /// <summary>
        /// Цвет элемента.
        /// </summary>
        public System.Windows.Media.Brush NodeColor
        {
            get => _nodeColor;
            set
            {
                // Skips both the write and the notification when the new brush equals the current
                // one.
                if (Equals(NodeColor, value)) return;
                _nodeColor = value;
                NotifyPropertyChanged("NodeColor");
            }
        }

        /// <summary>
        /// Стиль шрифта элемента.
        /// </summary>
        public FontWeight NodeFontWeight
        {
            get => _nodeFontWeight;
            set
            {
                // Same guard as NodeColor: an equal weight raises no notification.
                if (Equals(NodeFontWeight, value)) return;
                _nodeFontWeight = value;
                NotifyPropertyChanged("NodeFontWeight");
            }
        }

        private bool _hasChildren;

        /// <summary>
        /// Признак содержания вложенных элементов.
        /// </summary>
        public bool HasChildren
        {
            get => _hasChildren;
            set
            {
                // Raises the notification on every set, even when the value is unchanged.
                _hasChildren = value;
                NotifyPropertyChanged("HasChildren");
            }
        }

        /// <summary>
        /// Все вложенные элементы.
        /// </summary>
        public List<CheckedTreeData> AllChilds
        {
            get
            {
                // The first access builds the list, so HasChildren is only accurate after
                // AllChilds has been read at least once.
                if (_childs == null)
                {
                    List<CheckedTreeData> childs = new List<CheckedTreeData>();
                    // A null Data.Childs yields an empty list and sets HasChildren to false.
                    if (Data.Childs != null)
                    {
                        foreach (ITreeViewElement item in Data.Childs)
                        {
                            // Elements the owner refuses to display get no node at all, so they
                            // are absent even from AllChilds and from GetChildren.
                            if (Owner.CanDisplay(item))
                            {
                                // Each child shares this node's Owner and gets this node as
                                // Parent, which UpdateGroupSelection climbs.
                                childs.Add(new CheckedTreeData(Owner, this, item));
                            }
                        }
                    }
                    _childs = childs;
                    HasChildren = childs.Count != 0;
                }
                return _childs;
            }
        }

        /// <summary>
        /// Имя для отображения.
        /// </summary>
        public string Name => Data.Name;

        private bool _suspendedParent;
        private bool _suspendedChild;

        /// <summary>
        /// Parent is null for a root. Owner and item are used without null checks by AllChilds,
        /// Name and the selection code.
        /// </summary>
        public CheckedTreeData(ICheckedTreeOwner owner, CheckedTreeData parent, ITreeViewElement item)
        {
            Owner = owner;
            Data = item;
            Parent = parent;
        }

        /// <summary>
        /// Tri-state check: true is checked, false is unchecked, and null is mixed among the
        /// visible children.
        /// </summary>
        public bool? _groupSelected = false;

        /// <summary>
        /// Свойство обозначающее выделена ли группа.
        /// </summary>
        public bool? GroupSelected
        {
            get => _groupSelected;
            set
            {
                _groupSelected = value;
                // Suppresses the upward recount inside the Selected setter, so ancestors are
                // recomputed once at the end rather than at each step.
                _updating = true;
                // A mixed (null) value sets Selected to false.
                Selected = value ?? false;

                // Keeps the owner set in step with the new value. A null value leaves the set
                // unchanged for this node.
                if (value != null)
                    if (value.Value)
                    {
                        if (!Owner.TreeSelectedItems.Contains((int)Data.GetKey()))
                        {
                            Owner.TreeSelectedItems.Add(Data);
                        }
                    }
                    else
                    {
                        Owner.TreeSelectedItems.Remove(Data);
                    }

                // Pushes the same value to every visible descendant. Hidden children keep their
                // previous state.
                UpdateGroupChilds(value);
                _updating = false;
                // Runs after _updating is cleared, so this node and every ancestor recompute from
                // the new child states.
                UpdateGroupSelection();
            }
        }

        /// <summary>
        /// Обновлить выбранность группы и уведомить об этом.
        /// </summary>
        public void UpdateFullGroupNotify()
        {
            // Unlike the GroupSelected setter, this marks the whole subtree checked, hidden
            // children included because it walks AllChilds. It leaves _selected and the ancestors
            // untouched.
            _groupSelected = true;
            NotifyPropertyChanged("GroupSelected");
            if (!Owner.TreeSelectedItems.Contains((int)Data.GetKey()))
            {
                Owner.TreeSelectedItems.Add(Data);
            }
            foreach (CheckedTreeData item in AllChilds)
            {
                item.UpdateFullGroupNotify();
            }
        }

        /// <summary>
        /// Обновить выбранность вложенных элементов.
        /// </summary>
        /// <param name="groupvalue">Новое значение для вложенных элементов.</param>
        private void UpdateGroupChilds(bool? groupvalue)
        {
           
            // Only visible children are walked. Each one is flagged _updating, so its Selected
            // setter does not recount ancestors.
            foreach (CheckedTreeData item in Childs)
            {
                item._updating = true;
                // The notification is raised only when the child's state actually changes.
                if (item._groupSelected != groupvalue)
                {
                    item._groupSelected = groupvalue;
                    item.NotifyPropertyChanged("GroupSelected");
                }
                // Selected may still run the filter check and revert itself to false, but
                // _groupSelected keeps groupvalue.
                item.Selected = groupvalue ?? false;

                if (groupvalue != null)
                    if (groupvalue.Value)
                    {
                        if (!Owner.TreeSelectedItems.Contains((int)item.Data.GetKey()))
                        {
                            Owner.TreeSelectedItems.Add(item.Data);
                        }
                    }
                    else
                    {
                        Owner.TreeSelectedItems.Remove(item.Data);
                    }

                item._updating = false;
                // Recurses after clearing the flag, so the whole visible subtree receives
                // groupvalue depth first.
                item.UpdateGroupChilds(groupvalue);
            }
        }
        /// <summary>
        /// True while a group change is being applied; the Selected setter then skips
        /// UpdateGroupSelection.
        /// </summary>
        bool _updating;
        /// <summary>
        /// Обновить выбранность родительских элементов.
        /// </summary>
        public void UpdateGroupSelection()
        {
            // A node with no visible children mirrors its own check state.
            if (Childs.FirstOrDefault() == null)
            {
                _groupSelected = this._selected;
            }
            else
            {
                //Проверяем все ли выбраны
                var allSelected = Childs.FirstOrDefault() != null && Childs.All(c => c.GroupSelected.HasValue && c.GroupSelected.Value);
                //Проверяем все ли НЕ выбраны
                var allNotSelected = Childs.FirstOrDefault() != null && Childs.All(c => c.GroupSelected.HasValue && !c.GroupSelected.Value);
                // Despite its name, this is true if any visible child is mixed, and that makes
                // this node mixed too.
                var allNull = Childs.FirstOrDefault() != null && Childs.Any(c => !c.GroupSelected.HasValue);

                if (allNull)
                {
                    _groupSelected = null;
                }
                else
                {
                    // Example: three visible children all true while this node's own _selected is
                    // false gives null; with _selected true the result is true.
                    if (allSelected && !_selected)
                    {
                        _groupSelected = null;
                    }
                    else if (allNotSelected && _selected)
                    {
                        _groupSelected = null;
                    }
                    else if (allSelected && _selected)
                    {
                        _groupSelected = true;
                    }
                    else if (allNotSelected && !_selected)
                    {
                        _groupSelected = false;
                    }
                    else
                    {
                        // Visible children that are a mix of true and false also yield null.
                        _groupSelected = null;
                    }
                }
            }

            // Raised unconditionally. The recount then climbs through Parent until it reaches the
            // root.
            NotifyPropertyChanged("GroupSelected");

            if (Parent != null)
                Parent.UpdateGroupSelection();
        }


        /// <summary>
        /// Выбран ли элемент.
        /// </summary>
        public bool Selected
        {
            get
            {
                // Reading Selected on a fully checked group writes true into _selected as a side
                // effect.
                if (_groupSelected != null)
                    if (_groupSelected.Value)
                    {
                        _selected = true;
                    }
                return _selected;
            }
            set
            {
                // Setting the current value does nothing, including raising no notification.
                if (_selected != value)
                {
                    _selected = value;
                    if (!_updating)
                        UpdateGroupSelection();

                    // The owner set tracks only leaves unless the owner's SelectRoots flag is on.
                    // Deselecting removes the entry by its integer key.
                    if (Owner.SelectRoots || AllChilds.Count == 0)
                    {
                        if (_selected)
                        {

                            // The element is added only if the filter check returns true. On false
                            // or null, _selected is reset and the upward recount is run again.
                            var result = Owner.ContainsInFilter(this, Owner.Filter);
                            if (result != null && result.Value)
                            {
                                if (!Owner.TreeSelectedItems.Contains((int)Data.GetKey()))
                                {
                                    Owner.TreeSelectedItems.Add(Data);
                                }
                            }
                            else
                            {
                                _selected = false;
                                if (!_updating)
                                    UpdateGroupSelection();
                            }
                        }

                        else
                            Owner.TreeSelectedItems.Remove((int)Data.GetKey());
                    }

                    // Raised even when the filter check reverted _selected to false.
                    NotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Видимость элемента для фильтра.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged("Visible");
                    // Tells the parent's bindings to re-read Childs, since that filtered sequence
                    // is recomputed on each read.
                    if (Parent != null)
                    {
                        Parent.NotifyPropertyChanged("Childs");
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Развернут ли элемент.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Notifies on every set, even when the value is unchanged.
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }
        #endregion
        #region Методы

        /// <summary>
        /// Получить список вложенных элементов любого уровня вложенности.
        /// </summary>
        /// <param name="data">Объект, вложенные свойства которого надо получить.</param>
        /// <returns>Полный список вложенных элементов.</returns>
        public static List<CheckedTreeData> GetChildren(CheckedTreeData data)
        {
            // Example: a root with two children, each having one child, returns five nodes in the
            // order root, first child, its child, second child, its child.
            List<CheckedTreeData> temp = new List<CheckedTreeData>();
            temp.Add(data);
            // Walks AllChilds, so hidden nodes are included, and reading it builds any child lists
            // not yet created.
            foreach (CheckedTreeData item in data.AllChilds)
            {
                temp.AddRange(GetChildren(item));
            }
            return temp;
        }

        /// <summary>
        /// Отправить сообщение об изменении свойств.
        /// </summary>
        /// <param name="info">Имя измененного свойства.</param>
        public void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Раскрывает или сворачивает все элементы объекта.
        /// </summary>
        public void ExpandAll(bool value)
        {
            IsExpanded = value;
            // Only visible children are expanded or collapsed; hidden ones keep their current
            // state.
            foreach (CheckedTreeData item in Childs)
            {
                item.ExpandAll(value);
            }
        }

        #endregion
    }
    /// <summary>
    /// Индексированная коллекция CheckedTreeData.
    /// </summary>
    [Serializable]
    public class CheckedTreeDataCollection : IndexedCollection<ITreeViewElement, CheckedTreeData>
    {
        /// <summary>
        /// Items are indexed by their wrapped element.
        /// </summary>
        protected override ITreeViewElement GetKeyForItem(CheckedTreeData item)
        {
            return item.Data;
        }
    }
    /// <summary>
    /// Индексированная коллекция ITreeViewElement.
    /// </summary>
    [Serializable]
    public class ITreeViewElementCollection : IndexedCollection<int, ITreeViewElement>
    {
        /// <summary>
        /// Elements are indexed by GetKey cast to int, the same integer key the selection code uses
        /// with TreeSelectedItems.
        /// </summary>
        protected override int GetKeyForItem(ITreeViewElement item)
        {
            return (int)item.GetKey();
        }
    }
}
