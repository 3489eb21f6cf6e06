/*
 * A property row that can open to show the nested properties of its current value. Children are
 * built lazily. SetItems, on first use, creates a property collection over Value and merges its
 * items in, then binds the inner ItemsControl to Items. Visibility needs a visible child, and the
 * connected state needs both the row's own flag and a connected child. The expander's IsExpanded
 * is bound two-way to a plain field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Stimulsoft.Report.WpfDesign
{
	public class StiExpandableProperty : StiProperty
	{
        #region Fields
        private readonly ObservableCollection<StiItem> _items = new ObservableCollection<StiItem>();

	    /// <summary>
	    /// Created and owned by the constructor; its header is the property's display name.
	    /// </summary>
	    private Expander _expander;
	    private bool _isExpanded;

		#endregion


		#region Properties

		public ObservableCollection<StiItem> Items
		{
			get
			{
				return _items;
			}
		}
		#endregion

		#region Methods monitoring statuses




		public override void UpdateVisibility()
		{
			base.UpdateVisibility();

			foreach (StiItem item in Items)
				item.UpdateVisibility();
		}

		protected override bool IsVisible()
		{
			return base.IsVisible() && Items.Any(c => c.Visible);
		}

		protected override bool IsConnected()
		{
			// Unlike StiCompositeItem, both the own flag and at least one connected child are
			// required.
			return _connected && Items.Any(v => v.Connected);
		}

		/// <summary>
		/// Pushes the flag to every child and raises both notifications, because the base
		/// visibility check can hide rows that are not connected.
		/// </summary>
		protected override void SetConnected(bool value)
		{
			_connected = value;
			foreach (StiItem item in Items)
				item.Connected = value;
			NotifyPropertyChanged("Connected");
			NotifyPropertyChanged("Visible");
		}
        #endregion

        #region Presentation Properties	

		public Expander Expander
		{
		    get
		    {
		        return _expander;
		    }
		    set
		    {
		        _expander = value;
		    }
		}

	    /// <summary>
	    /// A plain field with no change notification. Changing it in code does not move the
	    /// expander; the two-way binding updates it from the expander.
	    /// </summary>
	    public virtual bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				_isExpanded = value;
			}
		}
		#endregion

		#region Methods Presentation

		public static bool IsExpandable(PropertyDescriptor descriptor, object value)
		{
			return false;
		}

		public void SetItems(ItemsControl items)
		{
			// Items is a readonly, initialized collection, so only the count matters. Children are
			// built once, and later expands reuse them.
			if (Items == null || Items.Count == 0)
			{
				StiPropertyCollection props = new StiPropertyCollection(new[] { Value }, false, false, false, PropertyGrid);
				// Resolves to the StiPropertyCollection overload, which merges that collection's
				// items.
				MergeWith(props);
			}
			Binding bindings = new Binding("Items");
			bindings.Source = this;
			// Rebinding on each expand targets the same Items collection.
			items.SetBinding(ItemsControl.ItemsSourceProperty, bindings);
		}

		#endregion

		#region StiProperty Override Methods

		public override bool Equals(StiItem item)
		{
			// Any two expandable properties count as equal here, unlike the name comparison in
			// StiProperty.
			return item as StiExpandableProperty != null;
		}

		public override void MergeWith(StiItem its)
		{
			if (its as StiExpandableProperty != null)
			{
				StiPropertyGrid.MergeProperties(Items, ((StiExpandableProperty)its).Items);
				this.NotifyPropertyChanged("Visible");
			}
        }

        public void MergeWith(StiPropertyCollection propcol)
        {
            StiPropertyGrid.MergeProperties(Items, propcol.Items);
            this.NotifyPropertyChanged("Visible");
        }

        #endregion

        #region Cons

        public StiExpandableProperty(object[] values, List<PropertyDescriptor> properties)
		    : this(values, properties, false)
		{
		}

		public StiExpandableProperty(object[] values, List<PropertyDescriptor> properties, bool bIsExpanded)
		    : base(values, properties)
		{
		    _isExpanded = bIsExpanded;
			_expander = new Stimulsoft.Report.Wpf.PropertyGridExpander();
			// Name comes from the first descriptor, so this must follow the base constructor.
			_expander.Header = Name;

			Binding bindingsForIsExpanded = new Binding("IsExpanded");
			bindingsForIsExpanded.Source = this;
			_expander.SetBinding(Expander.IsExpandedProperty, bindingsForIsExpanded);

			ScrollViewer sv = new ScrollViewer();
			sv.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
			sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
			_expander.Content = sv;

			ItemsControl items = new ItemsControl();
			sv.Content = items;

			// Children are built and bound on the first expand, and again for a row created
			// already open.
			_expander.Expanded += (c, e) => SetItems(items);

			if (IsExpanded) this.SetItems(items);
		}
        #endregion Cons

        #region StiItem Override Methods

        public override string ToString()
		{
			return LocalizedCategory;
		}

		protected override void InternalDispose()
		{
			// Each child is disposed before the collection is cleared.
			foreach (StiItem item in Items)
			{
				item.Dispose();
			}
		    _items.Clear();
		}

        #endregion StiItem Override Methods
    }
}
