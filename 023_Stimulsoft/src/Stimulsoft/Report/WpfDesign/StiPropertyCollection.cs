/*
 * Builds the tree of property-grid items for one or more selected objects. The constructor asks
 * GetProperties for the properties that every object shares with a matching type.
 * CollectProperties turns each shared group of descriptors into a StiProperty or
 * StiExpandableProperty, and the constructor then places these under StiCategoryProperty nodes by
 * category or lists them flat, sorted by name. The categorized layout is used only when all
 * objects have the same runtime type and events are not being shown. The owning grid is stored on
 * every item, including items in nested collections.
 */
namespace Stimulsoft.Report.WpfDesign
{
    public class StiPropertyCollection : StiCompositeItem
    {
        /// <summary>
        /// Orders properties by Name with String.Compare, which compares by the current culture;
        /// the flat layouts use it.
        /// </summary>
        private class StiPropertyComparer : System.Collections.Generic.IComparer<StiProperty>
		{
			public int Compare(StiProperty prop1, StiProperty prop2)
			{
				return System.String.Compare(prop1.Name, prop2.Name);
			}
		}
    
        #region Properties
        private StiPropertyGrid propertyGrid = null;
        /// <summary>
        /// Assigning a different grid pushes it down to every item already in Items, recursing into
        /// nested collections; assigning the same grid does nothing.
        /// </summary>
        public StiPropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid;
            }
            set
            {
                if (this.propertyGrid != value)
                {
                    this.propertyGrid = value;
                    this.UpdatePropertyGrid(this.Items);
                }
            }
        }
        /// <summary>
        /// Depth-first: each item receives the grid, and any item that is itself a
        /// StiPropertyCollection has its own Items updated the same way.
        /// </summary>
        private void UpdatePropertyGrid(System.Collections.IList properties)
        {
            foreach (StiItem prop in properties)
            {
                prop.PropertyGrid = this.PropertyGrid;

                StiPropertyCollection expandable = prop as StiPropertyCollection;
                if (expandable != null)
                {
                    UpdatePropertyGrid(expandable.Items);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Wraps one shared property into a single grid item and appends it to propertyCollection.
        /// The property arrives as one descriptor per selected object, in the same order as values.
        /// descriptors[0] and values[0] decide whether the item is expandable, and the new item
        /// receives this collection's grid when it is created.
        /// </summary>
        private void CollectProperties(object[] values, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor> descriptors, 
            System.Collections.Generic.List<StiProperty> propertyCollection)
        {
            object main = values[0];
            object[] scValues = new object[values.Length];
            int ind = 0;

            foreach (var descriptor in descriptors)
            {
                // If any descriptor is not browsable, the method returns before anything is added,
                // so that property does not appear in the grid.
                if (!descriptor.IsBrowsable) return;
                scValues[ind] = descriptor.GetValue(values[ind++]);
            }

            // An expandable property is added as an expandable item; any other property is added
            // as a plain item.
            if (StiExpandableProperty.IsExpandable(descriptors[0], main))
            {
                StiExpandableProperty ep = new StiExpandableProperty(values, descriptors);
                ep.PropertyGrid = this.PropertyGrid;
                propertyCollection.Add(ep);
            }
            else
            {
                StiProperty prop = new StiProperty(values, descriptors);
                prop.PropertyGrid = this.PropertyGrid;
                propertyCollection.Add(prop);
            }
        }

        /// <summary>
        /// Returns true for every type and name, so GetEventPropertiesFromComponents filters events
        /// only by StiEventHideAttribute.
        /// </summary>
        public static bool IsAllowedProperty(System.Type type, string propertyName)
        {
            return true;
        }

		/// <summary>
		/// Lists the properties of component that carry EventAttr and skips any marked with
		/// StiEventHideAttribute. Each remaining property is wrapped in a StiPropertyDescriptor
		/// built with the extra true argument, and the collection keeps TypeDescriptor's order.
		/// </summary>
		private static System.ComponentModel.PropertyDescriptorCollection GetEventPropertiesFromComponents(object component)
		{
			System.ComponentModel.PropertyDescriptorCollection baseProperties = System.ComponentModel.TypeDescriptor.GetProperties(component, new System.Attribute[] {new EventAttr()});
			System.ComponentModel.PropertyDescriptorCollection collection = new System.ComponentModel.PropertyDescriptorCollection(null);


			foreach (System.ComponentModel.PropertyDescriptor descriptor in baseProperties)
			{
				if (IsAllowedProperty(component.GetType(), descriptor.Name))
				{
					Alvavio.PropertyGrid.Props.StiEventHideAttribute hideAttr = descriptor.Attributes[typeof(Alvavio.PropertyGrid.Props.StiEventHideAttribute)] as Alvavio.PropertyGrid.Props.StiEventHideAttribute;
					if (hideAttr == null)
					{
						Stimulsoft.Base.Localization.StiPropertyDescriptor stiPropertyDescriptor = new Stimulsoft.Base.Localization.StiPropertyDescriptor(descriptor, true);

						collection.Add(stiPropertyDescriptor);
					}
				}
			}

			return collection;
		}

        /// <summary>
        /// Reads the grid's current SelectedObjects, so PropertyGrid must be set; the attributes
        /// argument is not passed on.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties(object component, System.Attribute[] attributes)
        {
            return GetPropertiesFromComponent(component, this.PropertyGrid.SelectedObjects);
        }

        /// <summary>
        /// Wraps each property of component in a StiPropertyDescriptor if it has no
        /// BrowsableAttribute or one with Browsable true. Order follows
        /// TypeDescriptor.GetProperties.
        /// </summary>
        public static System.ComponentModel.PropertyDescriptorCollection GetPropertiesFromComponent(object component, object[] selectedObjects)
        {
            System.ComponentModel.PropertyDescriptorCollection pdc = new System.ComponentModel.PropertyDescriptorCollection(null);
            foreach (System.ComponentModel.PropertyDescriptor descriptor in System.ComponentModel.TypeDescriptor.GetProperties(component))
            {
                var bAttr = descriptor.Attributes[typeof(System.ComponentModel.BrowsableAttribute)] as System.ComponentModel.BrowsableAttribute;
                if (bAttr == null || bAttr.Browsable)
                {
                    Stimulsoft.Base.Localization.StiPropertyDescriptor stiPropertyDescriptor = new Stimulsoft.Base.Localization.StiPropertyDescriptor(descriptor);
					pdc.Add(stiPropertyDescriptor);
                }
            }

            if (selectedObjects != null && selectedObjects.Length > 1)
            {
                pdc.Sort();
                return pdc;
            }

            return pdc;
            
        }

        /// <summary>
        /// Intersects the property lists of all values. Each value's descriptors, either events or
        /// ordinary properties, go into a table keyed by name. A name is kept only if every table
        /// has it with the same PropertyType as the first table, and it then maps to one descriptor
        /// per value, in values order. The out parameter receives the last value's descriptor
        /// collection, which the constructor uses for ordering.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>> GetProperties(
            object[] values, 
            bool isEvent,
            out System.ComponentModel.PropertyDescriptorCollection propertyDescriptors)
        {
            propertyDescriptors = null;

			System.Collections.Generic.List<System.Collections.Hashtable> hashParentColl = new System.Collections.Generic.List<System.Collections.Hashtable>();
            System.ComponentModel.PropertyDescriptorCollection descriptorsCollection = null;

            foreach (var value in values)
            {
                if (isEvent)
                {
                    descriptorsCollection = GetEventPropertiesFromComponents(value);
                }
                else
                {
                    // A one-element selection array makes GetPropertiesFromComponent treat each
                    // object as a single selection.
                    descriptorsCollection = GetPropertiesFromComponent(value, new object[] { value });
                }

                System.Collections.Hashtable hashProperties = new System.Collections.Hashtable();
                foreach (System.ComponentModel.PropertyDescriptor descr in descriptorsCollection)
                {
                    hashProperties[descr.Name] = descr;
                }
                hashParentColl.Add(hashProperties);
            }

            // After the loop descriptorsCollection holds the last value's descriptors.
            propertyDescriptors = descriptorsCollection;


            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>> propertyCollection 
                = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>>();
            
            // Hashtable key order is unspecified, so the dictionary built here does not follow
            // declaration order.
            foreach (string propertyName in hashParentColl[0].Keys)
            {
                System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor> descriptors = new System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>();

                // The first object's property type is the reference that all other objects must
                // match.
                var typex = ((System.ComponentModel.PropertyDescriptor)(hashParentColl[0])[propertyName]).PropertyType;

                foreach (System.Collections.Hashtable props in hashParentColl)
                {
                    System.ComponentModel.PropertyDescriptor descr = props[propertyName] as System.ComponentModel.PropertyDescriptor;
                    // A missing or differently typed descriptor drops the whole name. For example,
                    // Width as double on both objects is kept, while Height as double on one and
                    // int on the other is removed.
                    if (descr == null || descr.PropertyType != typex)
                    {
                        descriptors.Clear();
                        break;
                    }
                    else
                    {
                        descriptors.Add(descr);
                    }
                }

                if (descriptors.Count > 0)
                {
                    propertyCollection.Add(propertyName, descriptors);
                }
            }

            return propertyCollection;
        }

        #endregion

        /// <summary>
        /// Creates an empty collection with no items and no grid.
        /// </summary>
        public StiPropertyCollection()
        {
        }

        #region Constructors
        /// <summary>
        /// Defaults to the categorized layout, ordinary properties rather than events, not top
        /// level and no grid.
        /// </summary>
        public StiPropertyCollection(object[] values)
            : this(values, true, false, false)
        { }

        public StiPropertyCollection(object[] values, bool withCategories, bool isEvent, bool topLevel)
			: this(values, withCategories, isEvent, topLevel, null)
		{
        }

		/// <summary>
		/// values must be non-empty with no null element, because values[0].GetType() and each
		/// item.GetType() are called. The grid is assigned while Items is still empty, so the
		/// setter has nothing to propagate and each item from CollectProperties receives the grid
		/// directly.
		/// </summary>
		public StiPropertyCollection(object[] values, bool withCategories, bool isEvent, bool topLevel, StiPropertyGrid propertyGrid)
        {
            this.PropertyGrid = propertyGrid;
			
			System.ComponentModel.PropertyDescriptorCollection propertyDescriptors;

            System.Type tempType = values[0].GetType();
            // Mixed runtime types force the flat layout. For example, two objects of different
            // classes give withCategories = false even if the caller asked for categories.
            foreach (object item in values)
            {
                if (item.GetType() != tempType)
                {
                    withCategories = false;
                    break;
                }
            }

            // Events always take the flat path below, whatever withCategories says.
            if (withCategories && !isEvent)
            {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>> propertyCollection 
                    = this.GetProperties(values, isEvent, out propertyDescriptors);

                System.Collections.Generic.Dictionary<string, StiCategoryProperty> categoryCollection = new System.Collections.Generic.Dictionary<string, StiCategoryProperty>();

				System.Collections.Generic.List<StiProperty> objectProperties = new System.Collections.Generic.List<StiProperty>();
				
				
				// Iterating propertyDescriptors instead of the dictionary creates items in the
				// last object's TypeDescriptor order; the dictionary only filters and supplies the
				// descriptor groups.
				foreach (System.ComponentModel.PropertyDescriptor propertyDescriptor in propertyDescriptors)
                {
                    if (propertyCollection.ContainsKey(propertyDescriptor.Name))
                    {
						System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor> descriptorsCollection = propertyCollection[propertyDescriptor.Name];
                        if (descriptorsCollection != null)
                        {
                            this.CollectProperties(values, descriptorsCollection, objectProperties);
                        }
                    }
                }
                
                
                
                StiCategoryProperty category = null;
				
				// Categories are created in the order they are first met and are keyed by
				// Category. A property with a null or empty Category is left out of this layout.
				foreach (StiProperty stiProperty in objectProperties)
                {
                    if (!string.IsNullOrEmpty(stiProperty.Category))
                    {
                        if (categoryCollection.ContainsKey(stiProperty.Category))
                        {
                            category = categoryCollection[stiProperty.Category];
                        }
                        else
                        {
                            category = new StiCategoryProperty(stiProperty.Category, stiProperty.LocalizedCategory);
                            categoryCollection[stiProperty.Category] = category;

                            this.Items.Add(category);
                        }

                        category.Items.Add(stiProperty);
                    }
                }
				
                // Re-sorts by Name the items of the category that the loop above touched last.
                if (category != null)
				{
                    var catItems = System.Linq.Enumerable.ToList<StiProperty>(System.Linq.Enumerable.OrderBy<StiProperty, string>(System.Linq.Enumerable.OfType<StiProperty>(category.Items), c => c.Name));
	                category.Items.Clear();
	                foreach(StiProperty stiProp in catItems)
	                {
	                	category.Items.Add(stiProp);
	                }
				}

				// Reorders the top level: categories are sorted by Category and Items is cleared.
				// The category whose name equals either literal on the next line goes first, and
				// the rest follow in sorted order, each with its properties sorted by Name.
				var sCatItems = System.Linq.Enumerable.ToList<StiCategoryProperty>(System.Linq.Enumerable.OrderBy<StiCategoryProperty, string>(System.Linq.Enumerable.OfType<StiCategoryProperty>(this.Items), c => c.Category));
				this.Items.Clear();

				
				var generalProp = System.Linq.Enumerable.FirstOrDefault<StiCategoryProperty>(sCatItems, c => c.Category == "Общие" || c.Category == "General");

				if (generalProp != null) this.Items.Add(generalProp);

				foreach (StiCategoryProperty catItem in sCatItems)
				{
					// The Contains check stops the general category from being added a second
					// time; its properties are not re-sorted in this loop.
					if (!this.Items.Contains(catItem))
					{
						var catProps = System.Linq.Enumerable.ToList<StiProperty>(System.Linq.Enumerable.OrderBy<StiProperty, string>(System.Linq.Enumerable.OfType<StiProperty>(catItem.Items), c => c.Name));
		                catItem.Items.Clear();
		                foreach(StiProperty prp in catProps)
		                {
		                	catItem.Items.Add(prp);
		                }
		                this.Items.Add(catItem);
					}
				}
				
            }
            else
            {
				 // Flat layout, used for events, for mixed object types, or when categories were
				 // not requested.
				 System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor>> propertyCollection 
                    = this.GetProperties(values, isEvent, out propertyDescriptors);
                
				System.Collections.Generic.List<StiProperty> objectProperties = new System.Collections.Generic.List<StiProperty>();

				
				// Items come out in dictionary key order here, so the sort below sets the order
				// when withCategories is false.
				foreach (string propertyName in propertyCollection.Keys)
                {
                    System.Collections.Generic.List<System.ComponentModel.PropertyDescriptor> descriptorsCollection = propertyCollection[propertyName];
                    this.CollectProperties(values, descriptorsCollection, objectProperties);
                }
                
                
                // At the top level every property goes under a single category with an empty key
                // and the localized miscellaneous caption, so the grid shows one group.
                if (topLevel)
                {
                    StiCategoryProperty cat = new StiCategoryProperty(string.Empty, Stimulsoft.Base.Localization.StiLocalization.Get("PropertyCategory", "MiscCategory"));
                    this.Items.Add(cat);

                    // Sorting happens only when withCategories is false. With isEvent true and
                    // withCategories true, the properties stay in the order they were built.
                    if (!withCategories) objectProperties.Sort(new StiPropertyComparer());

                    foreach (StiItem prop in objectProperties)
                    {
                        cat.Items.Add(prop);
                    }
                }
                else
                {
                    // Below the top level the items are added directly, without a category node.
                    if (!withCategories) objectProperties.Sort(new StiPropertyComparer());

                    foreach (StiItem prop in objectProperties)
                    {
                        this.Items.Add(prop);
                    }
                }
                
            }
        }
        #endregion
    }
}
