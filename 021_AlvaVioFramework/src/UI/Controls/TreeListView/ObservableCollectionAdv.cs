using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
    /// <summary>
    /// Коллекция с вставкой и удалением диапазона элементов одним уведомлением (Reset), чтобы
    /// раскрытие узла дерева не перестраивало строки по одной.
    /// </summary>
    public class ObservableCollectionAdv<T> : ObservableCollection<T>
    {
        public void InsertRange(int index, IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items)
                Items.Insert(index++, item);
            OnReset();
        }

        public void RemoveRange(int index, int count)
        {
            CheckReentrancy();
            for (var i = 0; i < count; i++)
                Items.RemoveAt(index);
            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
