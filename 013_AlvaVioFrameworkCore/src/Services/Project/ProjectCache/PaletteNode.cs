using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    /// <summary>
    /// Узел (категория) палитры элементов
    /// </summary>
    public class PaletteNode : INotifyPropertyChanged, IPaletteNodeParent
    {
        public bool _isSelected;
        private bool _isExpanded;
        private readonly PaletteNodeCollection _collection;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <param name="refName">имя узла (сегмент пути)</param>
        /// <param name="displayName">отображаемое имя</param>
        /// <param name="fullRefName">первый полный путь к узлу</param>
        /// <param name="parent">родитель: узел или дерево</param>
        /// <param name="collection">дерево, в котором выбирается узел</param>
        /// <param name="itemDataType">тип элементов палитры</param>
        /// <param name="isExpanded">узел раскрыт</param>
        /// <param name="itemInstance">элемент проекта узла (папка, группа), или null</param>
        /// <param name="fullPath">полный путь элемента палитры, по которому создан узел</param>
        public PaletteNode(string refName, string displayName, string fullRefName, IPaletteNodeParent parent, PaletteNodeCollection collection, string itemDataType, bool isExpanded, ItemInstance itemInstance, string fullPath)
        {
            RefName = refName;
            DisplayName = displayName;
            FullRefName = new List<string> { fullRefName };
            Parent = parent;
            _collection = collection;
            ItemDataType = itemDataType;
            _isExpanded = isExpanded;
            ItemInstance = itemInstance;
            FullPath = fullPath;
            Childs = new PaletteNodeCollection();
        }

        public string RefName { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// Все полные пути, ведущие к узлу
        /// </summary>
        public List<string> FullRefName { get; private set; }

        public IPaletteNodeParent Parent { get; private set; }

        public string ItemDataType { get; private set; }

        public ItemInstance ItemInstance { get; private set; }

        public string FullPath { get; private set; }

        public PaletteNodeCollection Childs { get; private set; }

        public IList<PaletteNode> ChildCollection
        {
            get { return Childs; }
        }

        /// <summary>
        /// Выбор узла (в дереве) становится выбранным узлом его дерева
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
                if (value && _collection != null)
                    _collection.SelectedNode = this;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            Childs.Dispose();
        }
    }

    /// <summary>
    /// Дерево (или дочерние узлы) палитры с выбранным узлом
    /// </summary>
    public class PaletteNodeCollection : ObservableCollection<PaletteNode>, IPaletteNodeParent
    {
        private PaletteNode _selectedNode;

        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        public PaletteNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                _selectedNode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedNode"));
            }
        }

        public IList<PaletteNode> ChildCollection
        {
            get { return this; }
        }

        public void Dispose()
        {
            foreach (var node in this)
                node.Dispose();
            Clear();
        }
    }
}
