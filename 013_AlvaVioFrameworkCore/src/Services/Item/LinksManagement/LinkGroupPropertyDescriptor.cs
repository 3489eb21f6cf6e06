/*
 * Shows an item's links in a property grid as read-only entries. LinkGroupPropertyDescriptor
 * presents every item linked by one link type and direction as an expandable collection of full
 * names. ReadOnlyArrayConverter<T> lets a grid expand any IList into child rows named "[0]", "[1]"
 * and so on, with an empty summary text on the parent row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio.Framework.Core.Services.Item.LinksManagement
{
	public class LinkGroupPropertyDescriptor : global::AlvaVio.Library.BasePropertyDescriptor
	{
		/// <summary>
		/// The property name joins the type name and the direction, e.g. TypeName "Owner" with
		/// LinkDirection.Forward gives "OwnerForward". The shown caption comes from
		/// GetDisplayName(direction).
		/// </summary>
		public LinkGroupPropertyDescriptor(DataModel.Types.LinkType linkType, DataModel.Instances.LinkDirection direction, List<DataModel.Instances.ItemInstance> otherItems)
			: base(typeof(LinksPropertiesObject), linkType.TypeName + direction, typeof(global::AlvaVio.Library.Property.ExpandableCollection<string>), new Attribute[] { new CategoryAttribute(Core.Properties.Resources.LinkGroupPropertyDescriptor_LinkGroupPropertyDescriptor_Отношения), new TypeConverterAttribute(typeof(global::AlvaVio.Library.Property.ExpandableCollectionConverter)) }, linkType.GetDisplayName(direction))
		{
			// The list is kept by reference, so items added to it later appear in later GetValue
			// results.
			_otherItems = otherItems;
		}

		public override object GetValue(object component)
		{
			// Builds a new collection on each call from the items' current FullName values. The
			// component argument is ignored.
			return new global::AlvaVio.Library.Property.ExpandableCollection<string>(_otherItems.Select(item => item.FullName));
		}

		public override void SetValue(object component, object value)
		{
		}

		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override bool IsBrowsable
		{
			get
			{
				// The SimpleProperties setting hides the row whatever the base class decides.
				if (Common.CommonSettings.SimpleProperties)
					return false;
				else
					return base.IsBrowsable;
			}
		}

		private readonly List<DataModel.Instances.ItemInstance> _otherItems;
	}

	public class ReadOnlyArrayConverter<T> : global::System.ComponentModel.CollectionConverter
	{
		private class ArrayPropertyDescriptor : SimplePropertyDescriptor
		{
			public ArrayPropertyDescriptor(Type arrayType, Type elementType, int index)
				: base(arrayType, "[" + index + "]", elementType, null)
			{
				this.index = index;
			}

			public override object GetValue(object instance)
			{
				if (instance is global::System.Collections.IList)
				{
					global::System.Collections.IList list = (global::System.Collections.IList)instance;
					// An index past the end yields null instead of throwing, because the list may
					// have shrunk since the descriptors were made.
					if (list.Count > index)
						return list[index];
				}
				return null;
			}

			public override void SetValue(object instance, object value)
			{
				if (instance is global::System.Collections.IList)
				{
					global::System.Collections.IList list = (global::System.Collections.IList)instance;
					if (list.Count > index)
						list[index] = value;
					OnValueChanged(instance, EventArgs.Empty);
				}
			}

			public override bool IsReadOnly
			{
				get { return true; }
			}

			int index;
		}

		public override object ConvertTo(global::System.ComponentModel.ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// An empty string leaves the collapsed collection row without summary text.
			if (destinationType == typeof(string) && value is global::System.Collections.IList)
				return "";
			else
				return base.ConvertTo(context, culture, value, destinationType);
		}

		public override global::System.ComponentModel.PropertyDescriptorCollection GetProperties(global::System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			global::System.ComponentModel.PropertyDescriptor[] props = null;
			// A value that is not an IList leaves props null, and the collection built from it is
			// empty.
			if (value is global::System.Collections.IList)
			{
				int count = ((global::System.Collections.IList)value).Count;
				props = new global::System.ComponentModel.PropertyDescriptor[count];
				Type arrayType = value.GetType();
				// Each child is declared with type T, not with the runtime type of its element.
				for (int i = 0; i < count; i++)
					props[i] = new ArrayPropertyDescriptor(arrayType, typeof(T), i);
			}
			return new global::System.ComponentModel.PropertyDescriptorCollection(props);
		}

		public override bool GetPropertiesSupported(global::System.ComponentModel.ITypeDescriptorContext context)
		{
			// Returning true makes the grid call GetProperties and offer an expand button.
			return true;
		}

	}
}
