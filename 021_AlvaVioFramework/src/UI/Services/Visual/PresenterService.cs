using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис представления элементов визуального экземпляра (дерево, список): фильтры представления
    /// и скрытие/показ дочерних элементов узла. Узлы строит наследник (TreeViewPresenterService).
    /// </summary>
    public abstract class PresenterService : Core.Services.Visual.VisualService, INotifyPropertyChanged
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
        /// Применяет выбранный фильтр к представлению
        /// </summary>
        protected virtual void SetFiltering()
        {
        }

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
}
