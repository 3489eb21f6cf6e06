/*
 * A WPF control that shows the properties or events of the selected objects as a tree of StiItem
 * nodes held in Properties. Assigning SelectedObject or SelectedObjects builds a
 * StiPropertyCollection for the selection and merges its items into the existing Properties
 * collection, so matching nodes are reused and unmatched old ones are hidden. The view flags form
 * exclusive groups (categorized or alphabetical; properties, events or rights). OnPropertyChanged
 * keeps them consistent under a lock, saves them to StiSettings and then rebuilds. The constructor
 * loads the saved flags and, when configuration is allowed, adds a context menu that sets the
 * global property level.
 */
namespace Stimulsoft.Report.WpfDesign
{
	/// <summary>
	/// Handler signature for PropertyChanged, carrying the old and new values.
	/// </summary>
	public delegate void StiPropertyChangedEventHandler(object sender, StiPropertyChangedEventArgs e);
    
	public class StiPropertyGrid : System.Windows.Controls.Control
    {
        /// <summary>
        /// Exposed through IsMainPropertyGrid and tested in OnSelectedObjectsChanged to choose a
        /// branch.
        /// </summary>
        bool isMainPropertyGrid = true;

        internal bool updatePanel;
        
        #region StiFilterText
        // FilterText
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            // After the filter text changes, UpdateVisibility is called on the top-level items of
            // Properties only.
            set
            {
                _filterText = value;
				foreach (StiItem item in this.Properties)
				{
                    item.UpdateVisibility();
                }
            }
        }
        private string _filterText = null;        
        #endregion  
        
        #region StiOnlyConnected
        // OnlyConnected
        public bool OnlyConnected
        {
            get
            {
                return _onlyConnected;
            }
            // Same as FilterText: storing the flag makes each top-level item recompute its
            // visibility.
            set
            {
                _onlyConnected = value;
				foreach (StiItem item in this.Properties)
				{
                    item.UpdateVisibility();
                }
            }
        }
        private bool _onlyConnected = false;        
        #endregion  

		
	    #region Events
        /// <summary>
        /// Walks the item tree depth-first and calls RefreshBinding on every item that implements
        /// IStiBindingRefresh. It descends into both composite and expandable items.
        /// </summary>
        public void RefreshBinding(System.Collections.Generic.IEnumerable<StiItem> items)
        {
            foreach (StiItem item in items)
            {
                IStiBindingRefresh binding = item as IStiBindingRefresh;
                if (binding != null) binding.RefreshBinding();

                StiCompositeItem stiCompositeItem = item as StiCompositeItem;
                if (stiCompositeItem != null)
                {
                    RefreshBinding(stiCompositeItem.Items);
                }

                StiExpandableProperty stiExpandableProperty = item as StiExpandableProperty;
                if (stiExpandableProperty != null)
                {
                    RefreshBinding(stiExpandableProperty.Items);
                }
            }
        }

        /// <summary>
        /// Assigning null first and then the same array forces a rebuild. A dependency property
        /// ignores an assignment of the value it already holds, so reassigning temp alone would not
        /// run OnSelectedObjectsChanged. The null step also clears Properties, so every item is
        /// rebuilt fresh.
        /// </summary>
        public void RefreshPropertyGrid()
        {
            object[] temp = this.SelectedObjects;
            this.SelectedObjects = null;
            this.SelectedObjects = temp;
        }

        /// <summary>
        /// Wraps the name and both values in StiPropertyChangedEventArgs; nothing is allocated when
        /// no handler is attached.
        /// </summary>
        public void InvokePropertyChanged(string property, object oldValue, object newValue)
        {
            if (this.PropertyChanged != null)
            {
                StiPropertyChangedEventArgs e = new StiPropertyChangedEventArgs(property, oldValue, newValue);
                this.PropertyChanged(this, e);
            }
        }

        public event StiPropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event first, then refreshes the bindings of the whole Properties tree.
        /// </summary>
        public void InvokeSelectedObjectsChanged()
        {
            if (this.SelectedObjectsChanged != null)
            {
                this.SelectedObjectsChanged(this, System.EventArgs.Empty);
            }

            RefreshBinding(this.Properties);
        }

        public event System.EventHandler SelectedObjectsChanged;
        #endregion
        
        #region Properties
        public bool IsMainPropertyGrid
        {
            get
            {
                return this.isMainPropertyGrid;
            }
            set
            {
                this.isMainPropertyGrid = value;
            }
        }

        /// <summary>
        /// Localized captions, looked up through StiLocalization by category and key on every read.
        /// </summary>
        public string IsCategorizedString
        {
            get 
            {
				return Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Categorized");
            }
        }

        public string IsAlphabeticalString
        {
            get 
            {
				return Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Alphabetical");
            }
        }

        public string IsPropertiesString
        {
            get 
            {
                return Stimulsoft.Base.Localization.StiLocalization.Get("Report", "PropertiesTab");
            }
        }

        public string IsEventsString
        {
            get 
            {
                return Stimulsoft.Base.Localization.StiLocalization.Get("Report", "EventsTab");
            }
        }

        public string IsLocalizableString
        {
            get 
            {
                return Stimulsoft.Base.Localization.StiLocalization.Get("FormDesigner", "LocalizePropertyGrid");
            }
        }

        #endregion

        /// <summary>
        /// The metadata default is one collection shared by every grid; the constructor gives each
        /// grid its own collection.
        /// </summary>
        public static System.Windows.DependencyProperty PropertiesProperty = System.Windows.DependencyProperty.Register("Properties",
            typeof(System.Collections.ObjectModel.ObservableCollection<StiItem>), typeof(StiPropertyGrid), new System.Windows.FrameworkPropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<StiItem>()));

        /// <summary>
        /// Every change of SelectedObjects runs OnSelectedObjectsChanged, which rebuilds
        /// Properties.
        /// </summary>
        public static System.Windows.DependencyProperty SelectedObjectsProperty = System.Windows.DependencyProperty.Register("SelectedObjects",
            typeof(object[]), typeof(StiPropertyGrid), new System.Windows.FrameworkPropertyMetadata(null, OnSelectedObjectsChanged));

        /// <summary>
        /// A change of SelectedObject runs OnSelectedObjectChanged, which rewrites SelectedObjects.
        /// </summary>
        public static System.Windows.DependencyProperty SelectedObjectProperty = System.Windows.DependencyProperty.Register("SelectedObject",
            typeof(object), typeof(StiPropertyGrid), new System.Windows.FrameworkPropertyMetadata(null, OnSelectedObjectChanged));

        /// <summary>
        /// The view flags bind two-way by default, trigger measure and render, and all route
        /// changes to OnPropertyChanged. Defaults: toolbar true, categorized true, alphabetical
        /// false, properties true, rights false, events false, localizable true.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsShowToolBarProperty =
            System.Windows.DependencyProperty.Register("IsShowToolBar", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure 
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));
        
        public bool IsShowToolBar
        {
            get { return (bool)GetValue(IsShowToolBarProperty); }
            set { SetValue(IsShowToolBarProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsCategorizedProperty =
            System.Windows.DependencyProperty.Register("IsCategorized", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        public bool IsCategorized
        {
            get { return (bool)GetValue(IsCategorizedProperty); }
            set { SetValue(IsCategorizedProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsAlphabeticalProperty =
            System.Windows.DependencyProperty.Register("IsAlphabetical", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        public bool IsAlphabetical
        {
            get { return (bool)GetValue(IsAlphabeticalProperty); }
            set { SetValue(IsAlphabeticalProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsPropertiesProperty =
            System.Windows.DependencyProperty.Register("IsProperties", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        public bool IsProperties
        {
            get { return (bool)GetValue(IsPropertiesProperty); }
            set { SetValue(IsPropertiesProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsRightsProperty =
            System.Windows.DependencyProperty.Register("IsRights", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        public bool IsRights
        {
            get { return (bool)GetValue(IsRightsProperty); }
            set { SetValue(IsRightsProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsEventsProperty =
            System.Windows.DependencyProperty.Register("IsEvents", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        public bool IsEvents
        {
            get { return (bool)GetValue(IsEventsProperty); }
            set { SetValue(IsEventsProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsLocalizableProperty =
            System.Windows.DependencyProperty.Register("IsLocalizable", typeof(bool), typeof(StiPropertyGrid),
            new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsMeasure
                | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));
        
        public bool IsLocalizable
        {
            get { return (bool)GetValue(IsLocalizableProperty); }
            set { SetValue(IsLocalizableProperty, value); }
        }

        /// <summary>
        /// Gets or sets a collection of properties to edit.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<StiItem> Properties
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<StiItem>)GetValue(PropertiesProperty); }
            set { SetValue(PropertiesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the objects to inspect in the property grid.
        /// </summary>
        public object[] SelectedObjects
        {
            get { return (object[])GetValue(SelectedObjectsProperty); }
            set { SetValue(SelectedObjectsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the object to inspect in the property grid.
        /// </summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public static void OnSelectedObjectsChanged(System.Windows.DependencyObject dependency, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            StiPropertyGrid propertyGrid = dependency as StiPropertyGrid;

            // On the events or rights tab Properties is emptied first, so the merge below adds
            // fresh items instead of reusing nodes from the other tab.
            if (!propertyGrid.IsProperties)
            {
                propertyGrid.Properties.Clear();
            }

            if (propertyGrid.isMainPropertyGrid)
            {
                // A null array, an empty array or a single null element clears the grid and stops,
                // because StiPropertyCollection reads values[0].GetType(). For example,
                // SelectedObject = null arrives here as new object[] { null }.
                if (e.NewValue == null || ((object[])e.NewValue).Length == 0 || ((object[])e.NewValue).Length == 1 && ((object[])e.NewValue)[0] == null)
                {
                    propertyGrid.Properties.Clear();
	                return;
                }

                // IsCategorized and IsEvents choose the layout and the kind of members. topLevel
                // is true, so a flat result is wrapped in one miscellaneous category.
                StiPropertyCollection collection = new StiPropertyCollection((e.NewValue as object[]), propertyGrid.IsCategorized,
                    propertyGrid.IsEvents, true, propertyGrid);
                MergeProperties(propertyGrid.Properties, collection.Items);
            }
            else
            {
                if (e.NewValue == null || ((object[])e.NewValue).Length == 0 || ((object[])e.NewValue).Length == 1 && (e.NewValue as object[])[0] == null)
                {
                    propertyGrid.Properties.Clear();
	                return;
                }

                StiPropertyCollection collection = new StiPropertyCollection((e.NewValue as object[]), propertyGrid.IsCategorized,
                    propertyGrid.IsEvents, true, propertyGrid);
                MergeProperties(propertyGrid.Properties, collection.Items);
                
            }
            
        }

        /// <summary>
        /// Each change of SelectedObject, including null, becomes a one-element array, and the
        /// SelectedObjects callback does the rest. Setting SelectedObjects directly does not update
        /// SelectedObject.
        /// </summary>
        public static void OnSelectedObjectChanged(System.Windows.DependencyObject dependency, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            StiPropertyGrid propertyGrid = dependency as StiPropertyGrid;
            propertyGrid.SelectedObjects = new object[] { propertyGrid.SelectedObject };
        }

        /// <summary>
        /// Merges newly built items into the displayed collection in place. All old items are
        /// hidden first. A new item that Equals an old one is merged into it and shown again; any
        /// other new item is appended as built. Old items with no match stay in the collection
        /// hidden instead of being removed.
        /// </summary>
        public static void MergeProperties(System.Collections.ObjectModel.ObservableCollection<StiItem> oldProps, System.Collections.ObjectModel.ObservableCollection<StiItem> newprops)
        {
			foreach (StiItem item in oldProps)
			{
				item.Visible = false;
			}
			
			foreach (StiItem  prop in newprops)
            {
            	StiItem oldProp = System.Linq.Enumerable.FirstOrDefault<StiItem>(oldProps, c => c.Equals(prop));
            	if (oldProp != null)
            	{
            		oldProp.MergeWith(prop);
            		oldProp.Visible = true;
            	}
            	else
            	{
            		oldProps.Add(prop);
            	}
            }
			
			// Uses ObservableExtensions.Sort with StiItem's own comparison, moving items instead
			// of replacing the collection.
			oldProps.Sort();
			
			// Raises a Visible notification for every item, hidden ones included, after the sort
			// has settled positions.
			foreach(StiItem item in oldProps)
			{
				item.NotifyPropertyChanged("Visible");
			}
        }

        /// <summary>
        /// Re-entry guard for OnPropertyChanged. Setting a partner flag would call it again, so
        /// while this is true the nested calls return at once. The constructor also sets it while
        /// loading settings.
        /// </summary>
        bool locked = false;
        private static void OnPropertyChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            StiPropertyGrid propertyGrid = sender as StiPropertyGrid;
            if (!propertyGrid.locked)
            {
                propertyGrid.locked = true;
                // Categorized and alphabetical are kept opposite: setting IsCategorized to false
                // makes IsAlphabetical true.
                if (e.Property == IsCategorizedProperty)
                {
                    propertyGrid.IsAlphabetical = !propertyGrid.IsCategorized;
                }
                else if (e.Property == IsAlphabeticalProperty)
                {
                    propertyGrid.IsCategorized = !propertyGrid.IsAlphabetical;
                }
                else if (e.Property == IsPropertiesProperty)
                {
                    // Example: IsProperties set to true gives IsEvents false, then IsRights false.
                    // Set to false with IsRights false, it gives IsEvents true, then IsRights
                    // false.
                    propertyGrid.IsEvents = !propertyGrid.IsProperties && !propertyGrid.IsRights;
                    propertyGrid.IsRights = !propertyGrid.IsProperties && !propertyGrid.IsEvents;
                }
                else if (e.Property == IsEventsProperty)
                {
                    propertyGrid.IsProperties = !propertyGrid.IsEvents && !propertyGrid.IsRights;
                    propertyGrid.IsRights = !propertyGrid.IsEvents && !propertyGrid.IsProperties;
                }
                else if(e.Property == IsRightsProperty )
                {
                    // Setting IsRights to true gives IsEvents false, then IsProperties false.
                    propertyGrid.IsEvents = !propertyGrid.IsProperties && !propertyGrid.IsRights;
                    propertyGrid.IsProperties = !propertyGrid.IsEvents && !propertyGrid.IsRights;
                }

                // Settings are loaded, the five flags written and then saved on every flag change.
                // IsRights and IsShowToolBar are not written.
                Stimulsoft.Report.StiSettings.Load();
                Stimulsoft.Report.StiSettings.Set("PropertyGrid", "IsLocalizable", propertyGrid.IsLocalizable);
                Stimulsoft.Report.StiSettings.Set("PropertyGrid", "IsCategorized", propertyGrid.IsCategorized);
                Stimulsoft.Report.StiSettings.Set("PropertyGrid", "IsAlphabetical", propertyGrid.IsAlphabetical);
                Stimulsoft.Report.StiSettings.Set("PropertyGrid", "IsProperties", propertyGrid.IsProperties);
                Stimulsoft.Report.StiSettings.Set("PropertyGrid", "IsEvents", propertyGrid.IsEvents);
                Stimulsoft.Report.StiSettings.Save();

                // The global localizable option is updated before the rebuild below.
                Stimulsoft.Report.StiOptions.Designer.PropertyGrid.Localizable = propertyGrid.IsLocalizable;

                // Same null-then-reassign step as RefreshPropertyGrid, so the grid is rebuilt with
                // the new flags.
                object[] selectedObjects = propertyGrid.SelectedObjects;
                propertyGrid.SelectedObjects = null;
                propertyGrid.SelectedObjects = selectedObjects;

                // The lock is released only after the rebuild, so flag changes made during it are
                // not handled again.
                propertyGrid.locked = false;
            }
        }
                

        #region Config
        System.Windows.Controls.ContextMenu cmMenu;
		System.Windows.Controls.MenuItem miConfigBasic;
		System.Windows.Controls.MenuItem miConfigStandard;
		System.Windows.Controls.MenuItem miConfigProfessional;


		/// <summary>
		/// Maps the clicked menu item to a StiLevel, stores it in the global StiOptions and
		/// rebuilds this grid. Other grids are not refreshed here.
		/// </summary>
		private void miConfig_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (sender == this.miConfigBasic)
				Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel = Stimulsoft.Report.StiLevel.Basic;
			else if (sender == this.miConfigStandard)
				Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel = Stimulsoft.Report.StiLevel.Standard;
			else if (sender == this.miConfigProfessional)
				Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel = Stimulsoft.Report.StiLevel.Professional;

			this.RefreshPropertyGrid();
		}

		/// <summary>
		/// On every opening the check marks are synced to the current global level and the headers
		/// are read again, so they follow changes made elsewhere and the current localization.
		/// </summary>
		private void cmMenu_Opened(object sender, System.Windows.RoutedEventArgs e)
		{
			this.miConfigBasic.IsChecked = Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel == Stimulsoft.Report.StiLevel.Basic;
			this.miConfigStandard.IsChecked = Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel == Stimulsoft.Report.StiLevel.Standard;
			this.miConfigProfessional.IsChecked = Stimulsoft.Report.StiOptions.Designer.PropertyGrid.PropertyLevel == Stimulsoft.Report.StiLevel.Professional;

			this.miConfigBasic.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Basic");
			this.miConfigStandard.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Standard");
			this.miConfigProfessional.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Professional");
		}
        #endregion
		
		
		/// <summary>
		/// Each grid gets its own Properties collection. locked stays true while the saved flags
		/// are applied, so these assignments do not trigger pairing, saving or a rebuild. Each
		/// GetBool falls back to the flag's current, registered default.
		/// </summary>
		public StiPropertyGrid()
        {
            this.Properties = new System.Collections.ObjectModel.ObservableCollection<StiItem>();

            this.locked = true;

            Stimulsoft.Report.StiSettings.Load();
            IsCategorized = Stimulsoft.Report.StiSettings.GetBool("PropertyGrid", "IsCategorized", this.IsCategorized);
            IsAlphabetical = Stimulsoft.Report.StiSettings.GetBool("PropertyGrid", "IsAlphabetical", this.IsAlphabetical);
            IsProperties = Stimulsoft.Report.StiSettings.GetBool("PropertyGrid", "IsProperties", this.IsProperties);
            IsEvents = Stimulsoft.Report.StiSettings.GetBool("PropertyGrid", "IsEvents", this.IsEvents);
            IsLocalizable = Stimulsoft.Report.StiSettings.GetBool("PropertyGrid", "IsLocalizable", this.IsLocalizable);
            
            Stimulsoft.Report.StiOptions.Designer.PropertyGrid.Localizable = IsLocalizable;

            this.locked = false;

            // The menu is created only when configuration is allowed. The handlers are attached
            // only here, so cmMenu_Opened and miConfig_Click run only when the menu fields are
            // set.
            if (Stimulsoft.Report.StiOptions.Designer.PropertyGrid.AllowShowConfiguration)
            {
                this.cmMenu = new System.Windows.Controls.ContextMenu();
                this.cmMenu.Opened += new System.Windows.RoutedEventHandler(cmMenu_Opened);

                this.miConfigBasic = new System.Windows.Controls.MenuItem();
                this.miConfigBasic.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Basic");
                this.miConfigBasic.Click += new System.Windows.RoutedEventHandler(miConfig_Click);
                this.cmMenu.Items.Add(this.miConfigBasic);

                this.miConfigStandard = new System.Windows.Controls.MenuItem();
                this.miConfigStandard.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Standard");
                this.miConfigStandard.Click += new System.Windows.RoutedEventHandler(miConfig_Click);
                this.cmMenu.Items.Add(this.miConfigStandard);

                this.miConfigProfessional = new System.Windows.Controls.MenuItem();
                this.miConfigProfessional.Header = Stimulsoft.Base.Localization.StiLocalization.Get("Report", "Professional");
                this.miConfigProfessional.Click += new System.Windows.RoutedEventHandler(miConfig_Click);
                this.cmMenu.Items.Add(this.miConfigProfessional);

                this.cmMenu.PlacementTarget = this;
                this.ContextMenu = cmMenu;
            }
        }
    }

	public static class ObservableExtensions
	{
	    /// <summary>
	    /// Selection sort in place that uses Move, so the collection raises move notifications
	    /// instead of a reset. Example [3,1,2]: at i=0 the minimum is at 1, Move gives [1,3,2]; at
	    /// i=1 the minimum is at 2, giving [1,2,3]. The strict &lt; picks the first minimum and
	    /// Move shifts the items in between, so equal items keep their order. A null collection
	    /// throws; zero or one item is left unchanged.
	    /// </summary>
	    public static void Sort<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection)
	        where T : System.IComparable<T>
	    {
	        if (collection == null)
	            throw new System.ArgumentNullException("collection");
	
	        for (int i = 0; i < collection.Count - 1; i++)
	        {
	            int min = i;
	
	            for (int j = i + 1; j < collection.Count; j++)
	                if (collection[j].CompareTo(collection[min]) < 0)
	                    min = j;
	
	            if (min != i)
	                collection.Move(min, i);
	        }
	    }
	}

}
