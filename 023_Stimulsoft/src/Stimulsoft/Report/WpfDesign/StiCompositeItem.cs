/*
 * Abstract base for grid items that hold child items. It is visible only when its own base check
 * passes and at least one child is visible, and it counts as connected when any child is
 * connected. Merging, visibility updates and disposal are passed down to every child.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Stimulsoft.Report.WpfDesign
{
	/// <summary>
	/// Элемент списка свойств и событий. Абстрактный класс для свойств и событий.
	/// </summary>
	public abstract class StiCompositeItem : StiItem
	{
        private readonly ObservableCollection<StiItem> _items = new ObservableCollection<StiItem>();

	    public ObservableCollection<StiItem> Items
		{
			get
			{
				return _items;
			}
		}

		protected override bool IsVisible()
		{
			// An empty Items collection makes the item invisible.
			return base.IsVisible() && Items.Any(c => c.Visible);
		}

		public override void UpdateVisibility()
		{
			base.UpdateVisibility();
			foreach (StiItem item in Items)
				item.UpdateVisibility();
		}

		protected override bool IsConnected()
		{
            // With no children this returns false.
            return Items.Any(v => v.Connected);
		}

		protected virtual void SetConnected(bool value)
		{
			foreach (StiItem item in Items)
			{
				item.Connected = value;
			}
		}
        #region Methods
		public override bool Equals(StiItem item)
		{
			// Any two composites count as equal regardless of their children, so a merge always
			// pairs them.
			return item as StiCompositeItem != null;
		}

		public override void MergeWith(StiItem its)
		{
			if (its as StiCompositeItem != null)
			{
				StiPropertyGrid.MergeProperties(Items, ((StiCompositeItem)its).Items);
				this.NotifyPropertyChanged("Visible");
			}
		}

		protected override void InternalDispose()
		{
			foreach (StiItem item in Items)
			{
				item.Dispose();
			}
			// Children are disposed first and then removed, so the collection ends empty.
			Items.Clear();
		}
		#endregion
	}
}
