using System.Collections.ObjectModel;
using System.Linq;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// An entry holding other entries (a category, or the whole list built from a selection).
    /// </summary>
    public abstract class AlvavioPropertyGridCompositeItem : AlvavioPropertyGridItem
    {
        private readonly ObservableCollection<AlvavioPropertyGridItem> _items = new ObservableCollection<AlvavioPropertyGridItem>();

        public ObservableCollection<AlvavioPropertyGridItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Hidden when none of its entries is visible.
        /// </summary>
        protected override bool IsVisible()
        {
            return base.IsVisible() && Items.Any(c => c.Visible);
        }

        public override void UpdateVisibility()
        {
            base.UpdateVisibility();
            foreach (var item in Items)
                item.UpdateVisibility();
        }

        protected override bool IsConnected()
        {
            return Items.Any(v => v.Connected);
        }

        protected override void SetConnected(bool value)
        {
            foreach (var item in Items)
                item.Connected = value;
            NotifyPropertyChanged("Connected");
            NotifyPropertyChanged("Visible");
        }

        public override bool Equals(AlvavioPropertyGridItem item)
        {
            return item is AlvavioPropertyGridCompositeItem;
        }

        public override void MergeWith(AlvavioPropertyGridItem item)
        {
            var composite = item as AlvavioPropertyGridCompositeItem;
            if (composite != null)
            {
                AlvavioPropertyGrid.MergeProperties(Items, composite.Items);
                NotifyPropertyChanged("Visible");
            }
        }

        protected override void InternalDispose()
        {
            foreach (var item in Items)
                item.Dispose();
            Items.Clear();
        }
    }
}
