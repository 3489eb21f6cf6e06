using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    /// <summary>
    /// Узел дерева-списка: элемент модели (Tag), дочерние узлы и состояние раскрытия. Строки
    /// дерева (ITreeList.Rows) - плоский список видимых узлов.
    /// </summary>
    public class TreeListViewNode : INotifyPropertyChanged, IDisposable
    {
        private readonly NodeCollection _children;
        private readonly ReadOnlyCollection<TreeListViewNode> _nodes;
        internal bool _isExpanded;
        private INotifyCollectionChanged _childrenSource;

        public TreeListViewNode(ITreeList tree, object tag)
        {
            Tree = tree;
            Tag = tag;
            _children = new NodeCollection(this);
            _nodes = new ReadOnlyCollection<TreeListViewNode>(_children);
        }

        /// <summary>
        /// Дерево, которому принадлежит узел
        /// </summary>
        public ITreeList Tree { get; private set; }

        /// <summary>
        /// Элемент модели
        /// </summary>
        public object Tag { get; private set; }

        public TreeListViewNode Parent { get; private set; }

        /// <summary>
        /// Уровень вложенности строки (узлы верхнего уровня - 0)
        /// </summary>
        public int Level
        {
            get { return Parent == null || Parent.Parent == null ? 0 : Parent.Level + 1; }
        }

        public Collection<TreeListViewNode> Children
        {
            get { return _children; }
        }

        public ReadOnlyCollection<TreeListViewNode> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Дочерние узлы уже создавались (при первом раскрытии)
        /// </summary>
        public bool IsExpandedOnce { get; set; }

        /// <summary>
        /// Раскрытие и сворачивание идут через дерево, которое вставляет и убирает строки
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == _isExpanded) return;
                Tree.SetIsExpanded(this, value);
            }
        }

        /// <summary>
        /// Раскрывает узел
        /// </summary>
        public void Expand()
        {
            IsExpanded = true;
        }

        private bool _isSelected;

        /// <summary>
        /// Строка узла выделена
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Задает состояние раскрытия без изменения строк
        /// </summary>
        public void AssignIsExpanded(bool value)
        {
            _isExpanded = value;
            OnPropertyChanged("IsExpanded");
        }

        /// <summary>
        /// Есть ли у узла дочерние элементы
        /// </summary>
        public bool IsExpandable
        {
            get
            {
                if (IsExpandedOnce)
                    return Children.Count > 0;
                var inst = Tag as ItemInstance;
                return inst != null && !inst.Disposed && inst.HasChilds;
            }
        }

        /// <summary>
        /// Коллекция модели, из которой построены дочерние узлы: ее изменение меняет IsExpandable
        /// </summary>
        public INotifyCollectionChanged ChildrenSource
        {
            get { return _childrenSource; }
            set
            {
                if (_childrenSource != null)
                    _childrenSource.CollectionChanged -= ChildrenSource_CollectionChanged;
                _childrenSource = value;
                if (_childrenSource != null)
                    _childrenSource.CollectionChanged += ChildrenSource_CollectionChanged;
            }
        }

        private void ChildrenSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("IsExpandable");
        }

        /// <summary>
        /// Число видимых строк под узлом
        /// </summary>
        public int VisibleChildrenCount
        {
            get
            {
                var count = 0;
                foreach (var node in AllVisibleChildren)
                    count++;
                return count;
            }
        }

        /// <summary>
        /// Видимые строки под узлом, в порядке показа
        /// </summary>
        public IEnumerable<TreeListViewNode> AllVisibleChildren
        {
            get
            {
                if (!IsExpanded)
                    yield break;
                foreach (var child in Children)
                {
                    yield return child;
                    foreach (var sub in child.AllVisibleChildren)
                        yield return sub;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            ChildrenSource = null;
            foreach (var child in Children)
                child.Dispose();
            PropertyChanged = null;
        }

        /// <summary>
        /// Дочерние узлы: добавленному узлу назначается родитель
        /// </summary>
        private class NodeCollection : Collection<TreeListViewNode>
        {
            private readonly TreeListViewNode _owner;

            public NodeCollection(TreeListViewNode owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, TreeListViewNode item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, TreeListViewNode item)
            {
                item.Parent = _owner;
                base.SetItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (var item in this)
                    item.Parent = null;
                base.ClearItems();
            }
        }
    }
}
