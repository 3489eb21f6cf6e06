using System.Collections.ObjectModel;

namespace SelbeLia.Hlp.Events
{
    /// <summary>
    /// Список фильтров событий (журналов). Сообщает об изменении любого своего фильтра и о
    /// добавлении или удалении фильтров: FiltrCollectionChanged после изменения,
    /// BeforeFiltrCollectionUpdated перед изменением фильтра.
    /// </summary>
    public class FilterCollection : Collection<EventFilterData>
    {
        public event EventFilterData.EventFiltrUpdatedHandler FiltrCollectionChanged;
        public event EventFilterData.EventFiltrUpdatedHandler BeforeFiltrCollectionUpdated;

        protected override void InsertItem(int index, EventFilterData item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
            OnChanged(new EventFilterArgs(item, "Filters", null, item));
        }

        protected override void SetItem(int index, EventFilterData item)
        {
            var old = this[index];
            Unsubscribe(old);
            base.SetItem(index, item);
            Subscribe(item);
            OnChanged(new EventFilterArgs(item, "Filters", old, item));
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            Unsubscribe(old);
            base.RemoveItem(index);
            OnChanged(new EventFilterArgs(old, "Filters", old, null));
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                Unsubscribe(item);
            base.ClearItems();
            OnChanged(new EventFilterArgs(null, "Filters", null, null));
        }

        private void Subscribe(EventFilterData item)
        {
            if (item == null)
                return;
            item.BeforeEventFiltrUpdated += Item_BeforeEventFiltrUpdated;
            item.AfterEventFiltrUpdated += Item_AfterEventFiltrUpdated;
        }

        private void Unsubscribe(EventFilterData item)
        {
            if (item == null)
                return;
            item.BeforeEventFiltrUpdated -= Item_BeforeEventFiltrUpdated;
            item.AfterEventFiltrUpdated -= Item_AfterEventFiltrUpdated;
        }

        private void Item_BeforeEventFiltrUpdated(object sender, EventFilterArgs e)
        {
            var handler = BeforeFiltrCollectionUpdated;
            if (handler != null)
                handler(sender, e);
        }

        private void Item_AfterEventFiltrUpdated(object sender, EventFilterArgs e)
        {
            OnChanged(e);
        }

        private void OnChanged(EventFilterArgs e)
        {
            var handler = FiltrCollectionChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
