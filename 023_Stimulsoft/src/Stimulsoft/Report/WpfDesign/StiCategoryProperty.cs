/*
 * Groups property-grid items under one category and backs the WPF expander that shows them. The
 * expander's open state is stored in the settings under the section "PropertyGrid.Category", keyed
 * by the raw category string, and it defaults from the localized name. The constructor builds a
 * chain of expander, scroll viewer and category list box. The list box is bound to Items only once
 * the expander opens, or at once if the stored state is already open. MergeWith takes over another
 * category's children, names and open state.
 */
using Stimulsoft.Base.Localization;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Stimulsoft.Report.WpfDesign
{
	public class StiCategoryProperty : StiPropertyCollection
	{
		#region Properties
        private string category;
		public string Category
		{
			get
			{
			    return category;
			}
		}

        private string localizedCategory;
        public string LocalizedCategory
		{
		    get
		    {
		        return localizedCategory;
		    }
		}

		private bool IsExpandedDefaultState
		{
			get
			{
				if (string.IsNullOrEmpty(LocalizedCategory)) return false;
				// A category opens by default only when its localized name begins with "1". For
				// example, "1. Main" starts open and "Misc" starts closed, unless a saved setting
				// overrides this.
				return LocalizedCategory.StartsWith("1", StringComparison.InvariantCulture);
			}
		}

		public bool IsExpanded
		{
			get
			{
			    // Settings are reloaded on every read, so the value reflects anything saved by
			    // other categories.
			    StiSettings.Load();
                return StiSettings.GetBool("PropertyGrid.Category", Category, IsExpandedDefaultState);
			}
			set
			{
                // Each write reloads, sets and saves at once, so toggling one category persists
                // immediately.
                StiSettings.Load();
                StiSettings.Set("PropertyGrid.Category", Category, value);
                StiSettings.Save();
			}
		}

		public Expander Expander { get; set; }
		#endregion

		#region Methods

		public void SetItems(ItemsControl items)
		{
			Binding bindings = new Binding("Items");
			bindings.Source = this;
			items.SetBinding(ItemsControl.ItemsSourceProperty, bindings);
		}
		#endregion

		#region Override StiItem
		public override bool Equals(StiItem item)
		{
			// Equality is decided by the raw category key only, not by the localized name or the
			// items.
			return (item as StiCategoryProperty) != null && ((StiCategoryProperty)item).Category == Category;
		}

		public override void MergeWith(StiItem its)
		{
			if (its as StiCategoryProperty != null)
			{
				StiPropertyGrid.MergeProperties(Items, ((StiCategoryProperty)its).Items);
				// The name fields are copied before IsExpanded is set, so the state is written
				// under the copied category's key.
				this.category = ((StiCategoryProperty)its).category;
				this.localizedCategory = ((StiCategoryProperty)its).localizedCategory;
			    this.IsExpanded = ((StiCategoryProperty)its).IsExpanded;
				this.NotifyPropertyChanged("Visible");
			}
		}
        #endregion

        /// <summary>
        /// Uses an empty category key with the localized "MiscCategory" name.
        /// </summary>
        public StiCategoryProperty()
            : this("", Stimulsoft.Base.Localization.StiLocalization.Get("PropertyCategory", "MiscCategory"))
        {

        }

        public StiCategoryProperty(string category, string localizedCategory)
        {
            this.category = category;
            this.localizedCategory = localizedCategory;

            this.Expander = new Stimulsoft.Report.Wpf.PropertyGridCategoryExpander();
            this.Expander.Header = localizedCategory;

            Binding bindingsForIsExpanded = new Binding("IsExpanded");
            bindingsForIsExpanded.Source = this;
            // Expander.IsExpanded binds two-way by default, so opening or closing the expander
            // writes through the IsExpanded setter into the settings.
            this.Expander.SetBinding(Expander.IsExpandedProperty, bindingsForIsExpanded);

            ScrollViewer sv = new ScrollViewer();
            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Expander.Content = sv;

            Stimulsoft.Report.Wpf.PropertyGridCategoryListBox items = new Stimulsoft.Report.Wpf.PropertyGridCategoryListBox();
            sv.Content = items;

            // Item binding waits for the first expand, which keeps closed categories from building
            // their rows.
            this.Expander.Expanded += (c, e) => this.SetItems(items);

            if (IsExpanded) this.SetItems(items);
        }

        public override string ToString()
		{
			return LocalizedCategory;
		}

        public override int CompareTo(StiItem other)
        {
            if (!(other is StiCategoryProperty)) return 0;
            // Orders categories by the raw category string. Any non-category item compares as
            // equal (0).
            return this.Category.CompareTo(((StiCategoryProperty)other).Category);
        }
    }
}
