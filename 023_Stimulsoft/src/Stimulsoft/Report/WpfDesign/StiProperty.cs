/*
 * Represents one property shown in the grid across one or more selected objects. The entry
 * properties[i] reads and writes values[i]. Getters use the first pair, while the Value setter
 * writes every pair, converting through TypeConverter when the value does not fit the declared
 * type. After a write, it reports old and new values to the grid and calls OnValueChanged for
 * subclasses. MergeWith reshapes the descriptor list to match another property and swaps the inner
 * descriptors, then raises change notifications for each bound member.
 */
using Stimulsoft.Base.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Documents;

namespace Stimulsoft.Report.WpfDesign
{
	/// <summary>
	/// Свойство объекта.
	/// </summary>
	public class StiProperty : StiItem
	{
		#region Properties

		protected PropDescriptorCollection properties;
		/// <summary>
		/// Список свойств для объекта.
		/// </summary>
		public PropDescriptorCollection Properties
		{
			get
			{
				return properties;
			}
		}

        #endregion

        #region Overriden Presentation Methods

        /// <summary>
        /// Checks run in order: base visibility, no grid means visible, the connected-only filter,
        /// then the text filter.
        /// </summary>
        protected override bool IsVisible()
        {
            if (!base.IsVisible())
                return false;
            if (PropertyGrid == null)
                return true;
            if (PropertyGrid.OnlyConnected && !Connected)
                return false;
            if (string.IsNullOrEmpty(PropertyGrid.FilterText))
                return true;

            // The filter is case-insensitive through ToUpper. For example, "wid" becomes "WID" and
            // matches a descriptor named "Width"; a match on any descriptor is enough.
            var filter = PropertyGrid.FilterText.ToUpper();
            return properties.ToList().ToArray().Any(v => v.DisplayName.ToUpper().Contains(filter));
        }

        #endregion Overriden Presentation Methods

        #region StiItem Override Methods
        public override bool Equals(StiItem item)
		{
			StiProperty property = item as StiProperty;
			// Properties are equal when their display names match.
			return property != null && property.Name == this.Name;
		}

		public override void MergeWith(StiItem its)
		{
			// Expects its to be an StiProperty.
			StiProperty prop = its as StiProperty;

			// This resizes the list to the other's count. With 2 here and 3 there, the third
			// descriptor is appended; with 3 here and 1 there, the last two are removed.
			if (properties.Count < prop.Properties.Count)
			{
				for (int index = properties.Count; index < prop.Properties.Count; index++)
				{
					properties.Add(prop.Properties[index]);
				}
			}
			if (properties.Count > prop.Properties.Count)
			{
				int decr = properties.Count - prop.Properties.Count;
				for (int index = 0; index < decr; index++)
				{
					properties.RemoveAt(properties.Count - 1);
				}
			}

			// Each slot keeps its own wrapper but takes the other's inner descriptor, so every
			// entry must be an StiPropertyDescriptor.
			for (int index = 0; index < properties.Count; index++)
			{
				if (index >= prop.Properties.Count) break;
				var other = ((StiPropertyDescriptor)prop.Properties[index]).PropertyDescriptor;
				((StiPropertyDescriptor)this.properties[index]).PropertyDescriptor = other;

			}
			// Every presentation member derives from properties[0], so all of them are
			// re-announced.
			NotifyPropertyChanged("Properties");
			NotifyPropertyChanged("ComponentType");
			NotifyPropertyChanged("Values");
			NotifyPropertyChanged("Value");
			NotifyPropertyChanged("Name");
			NotifyPropertyChanged("LocalizedName");
			NotifyPropertyChanged("IsWriteable");
			NotifyPropertyChanged("IsReadOnly");
			NotifyPropertyChanged("PropertyType");
			NotifyPropertyChanged("Category");
			NotifyPropertyChanged("LocalizedCategory");
			NotifyPropertyChanged("Visible");
		}

        #endregion StiItem Override Methods

        #region Presentation Properties

        /// <summary>
        /// values[i] is the object that properties[i] reads and writes. Getters use values[0] only.
        /// </summary>
        protected object[] values;

		public Type ComponentType
		{
			get
			{
				// Returns null when no objects are held.
				if (values == null || values.Length == 0)
					return null;
				return values[0].GetType();
			}
		}

		public List<object> Values
		{
			get
			{
				// Gives one entry per descriptor, each read against the first object.
				List<object> result = new List<object>();
				foreach (PropertyDescriptor prop in properties)
					result.Add(prop.GetValue(values[0]));
				return result;
			}

		}

		public object Value
		{
			get
			{
				return properties[0].GetValue(values[0]);
			}
			set
			{
				object oldVal = properties[0].GetValue(values[0]);
				Type type = properties[0].PropertyType;
				// The direct path is taken when the declared type is object, when null goes to a
				// reference type, or when the value's type is assignable. For example, the string
				// "5" for an int property falls through to the converter branch and becomes 5.
				if (type == typeof(object) || (value == null && type.IsClass) || (value != null && type.IsAssignableFrom(value.GetType())))
				{
					int index = 0;
					foreach (PropertyDescriptor prop in properties)
					{
						// Null becomes an empty string for string properties. Because value is
						// reassigned, later objects also get "".
						if (prop.PropertyType == typeof(string) && value == null) value = string.Empty;

						// Cloneable values are cloned per object, so the selected objects do not
						// share one instance.
						if (value is ICloneable)
							prop.SetValue(values[index], ((ICloneable)value).Clone());
						else prop.SetValue(values[index], value);
						index++;
					}
				}
				else
				{
					int index = 0;
					foreach (PropertyDescriptor prop in properties)
					{
						TypeConverter converter = TypeDescriptor.GetConverter(prop.PropertyType);

						// For enums, null or the int 0 maps to the enum member with value 0.
						if (converter is EnumConverter && (value == null || (value is int && (int)value == 0)))
						{
							var val = Enum.ToObject(prop.PropertyType, 0);
							if (val is ICloneable)
								prop.SetValue(values[index], ((ICloneable)val));
							else prop.SetValue(values[index], val);
						}
						else
						{
							// If ConvertFrom throws, the loop stops, and the objects before the
							// current index have already been updated.
							var val = converter.ConvertFrom(value);
							if (val is ICloneable)
								prop.SetValue(values[index], ((ICloneable)val));
							else prop.SetValue(values[index], val);
						}
						index++;
					}

				}

				if (PropertyGrid != null)
				{
					// Reports the first object's old and new values under the descriptor's Name.
					PropertyGrid.InvokePropertyChanged(properties[0].Name, oldVal, properties[0].GetValue(values[0]));
				}
				// A hook for subclasses, such as the event property refreshing its text.
				OnValueChanged();
			}
		}

		public string Name
		{
			get
			{
				return properties[0].DisplayName;
			}
		}

		public object LocalizedName
		{
			get
			{
				string itemName = null;
				string text = null;
				string description = null;

				// For StiPropertyDescriptor, the tooltip uses the localized name and the
				// description, and fires the description-processing event for this component type
				// and property.
				if (properties[0] is StiPropertyDescriptor)
				{
					text = ((StiPropertyDescriptor)properties[0]).LocalizedName;
					description = ((StiPropertyDescriptor)properties[0]).Description;
					Alvavio.PropertyGrid.Props.StiProcessDescriptionEventArgs e = new Alvavio.PropertyGrid.Props.StiProcessDescriptionEventArgs(ComponentType, properties[0].Name, description);
					StiPropertyDescriptor.InvokeProcessDescription(this, e);
					itemName = properties[0].Name;
				}
				else
				{
					text = properties[0].DisplayName;
				}

				var textBlock = new System.Windows.Controls.TextBlock();
				// The tooltip is capped at 200 wide and wraps.
				textBlock.MaxWidth = 200;
				textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;

				// When the internal name differs from the localized text, both are shown in bold.
				// For example, "Width" and "Size width" give "Width (Size width)".
				if (itemName != text)
					textBlock.Inlines.Add(new Bold(new Run(itemName + " (" + text + ")")));
				else textBlock.Inlines.Add(new Bold(new Run(text)));

				if (description != null)
				{
					textBlock.Inlines.Add(new LineBreak());
					textBlock.Inlines.Add(new Run(description));
				}
				return textBlock;
			}
		}

		public bool IsWriteable
		{
			get
			{
				return !this.IsReadOnly;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return properties[0].IsReadOnly;
			}
		}

		public Type PropertyType
		{
			get
			{
				return properties[0].PropertyType;
			}
		}

		/// <summary>
		/// Returns the untranslated category for StiPropertyDescriptor, otherwise the descriptor's
		/// category text.
		/// </summary>
		public string Category
		{
			get
			{
				if (properties[0] is StiPropertyDescriptor)
				{
					return ((StiPropertyDescriptor)properties[0]).OriginalCategory;
				}
				return LocalizedCategory;
			}
		}

		public string LocalizedCategory
		{
			get
			{
				return properties[0].Category;
			}
		}

		#endregion

		protected virtual void OnValueChanged()
		{
		}

		#region Cons

		/// <summary>
		/// The descriptors are copied into a new observable collection; the values array is kept as
		/// passed.
		/// </summary>
		public StiProperty(object[] values, List<PropertyDescriptor> properties)
		{
			this.values = values;
			this.properties = new PropDescriptorCollection(properties);
		}

		#endregion

		public override string ToString()
		{
			return Name;
		}

		protected override void InternalDispose()
		{
			foreach (var item in values)
			{
				// Every selected object that implements IDisposable is disposed along with the
				// row.
				if (item is IDisposable) ((IDisposable)item).Dispose();
			}
			Properties.Clear();
			this.values = null;
		}

        public override int CompareTo(StiItem other)
        {
            if (!(other is StiProperty)) return 0;
            // Sorts rows by display name; a non-property item compares as equal (0).
            return this.Name.CompareTo(((StiProperty)other).Name);
        }
    }

    /// <summary>
    /// An observable list of descriptors, so the additions and removals in MergeWith raise
    /// collection-changed events.
    /// </summary>
    public class PropDescriptorCollection : ObservableCollection<PropertyDescriptor>
    {
        public PropDescriptorCollection()
        {

        }

        public PropDescriptorCollection(IEnumerable<PropertyDescriptor> collection)
            : base(collection)
        {

        }
    }
}
