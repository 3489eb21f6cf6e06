/*
 * Observable selection lists for items and visuals that also report changes to First and Last, so
 * bindings to those properties refresh along with the list.
 */
namespace AlvaVio.Framework.Core.Services.Project {
    using global::System.ComponentModel;
    using global::System.Collections.Specialized;
    using global::System.Collections.ObjectModel;
    using global::System.Linq;


    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Library;

    public class SelectionCollection : ObservableCollection<ItemInstance> {
        /// <summary>
        /// Returns null when the selection is empty instead of throwing.
        /// </summary>
        public ItemInstance First { get { return this.FirstOrDefault(); } }
        public ItemInstance Last { get { return this.LastOrDefault(); } }

        /// <summary>
        /// The base call comes first, so CollectionChanged is raised before the First and Last
        /// notifications. Both notifications are sent on every change, even when neither end of the
        /// list moved.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            base.OnCollectionChanged(e);

            this.OnPropertyChanged(new PropertyChangedEventArgs("First"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Last"));
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when i is negative or not below Count.
        /// </summary>
        public ItemInstance At(int i) {
            return this.ElementAt(i);
        }
    }

    public class VisualSelectionCollection : ObservableCollection<VisualInstance> {
        public VisualInstance First { get { return this.FirstOrDefault(); } }
        public VisualInstance Last { get { return this.LastOrDefault(); } }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            base.OnCollectionChanged(e);

            this.OnPropertyChanged(new PropertyChangedEventArgs("First"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Last"));
        }

        public VisualInstance At(int i) {
            return this.ElementAt(i);
        }
    }
}
