/*
 * Presents one property of a related item as a row of the merged properties object. The real owner
 * is looked up through GetPropertyOwner on every call, and get, reset, serialize and reset-check
 * queries go straight to the wrapped descriptor. A set also refreshes the properties of the
 * service's own item so the merged view is rebuilt. The display name and category overrides are
 * written into the attribute list once, at construction.
 */
using System;
using AlvaVio.Framework.Core.Services.Base;
using System.ComponentModel;
using System.Collections.Generic;

using System.Linq;

using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
	public class ItemPropertiesSetItemPropertyDescriptor : BasePropertyDescriptor
	{
		/// <summary>
		/// Descriptor taken from the related item's own property list; every value operation is
		/// sent to it with the unwrapped owner.
		/// </summary>
		private readonly PropertyDescriptor _propDesc;

		private ItemPropertiesSetService _service;
		private bool _readOnly;
		/// <summary>
		/// The name is the key under which the properties object stored the owner, so
		/// GetPropertyOwner can find it again; readOnly replaces the wrapped descriptor's own flag.
		/// </summary>
		public ItemPropertiesSetItemPropertyDescriptor(
			PropertyDescriptor propDesc, string name, string displayName, string category, 
			ItemPropertiesSetService service, bool readOnly
			)
			: base(typeof(ItemPropertiesSetPropertiesObject), name, propDesc.PropertyType, 
			CorrectAttributes(propDesc.Attributes, displayName, category), 
			displayName)
		{
			_propDesc = propDesc;
			_service = service;
            _readOnly = readOnly;
		}

		/// <summary>
		/// Copies the attributes and adds Browsable(true) only if none exists, so an explicit
		/// Browsable(false) is kept. For example, with displayName "Speed" an existing DisplayName
		/// is replaced, while a null category leaves Category untouched.
		/// </summary>
		static Attribute[] CorrectAttributes(AttributeCollection attributes, string displayName, string category)
		{
			List<Attribute> res = attributes.Cast<Attribute>().ToList();

			if (!res.OfType<BrowsableAttribute>().Any())
			{
				res.Add(new BrowsableAttribute(true));
			}
			
			if (displayName != null)
			{
				// When no attribute of that kind exists, FirstOrDefault gives null and
				// List.Remove(null) just returns false, so the new attribute is simply added.
				res.Remove(res.OfType<DisplayNameAttribute>().FirstOrDefault());
				res.Add(new DisplayNameAttribute(displayName));
			}

			if (category != null)
			{
				res.Remove(res.OfType<CategoryAttribute>().FirstOrDefault());
				res.Add(new CategoryAttribute(category));
			}

			return res.ToArray();
		}

		/// <summary>
		/// The grid passes the merged properties object; asking it for the owner of this row
		/// descriptor yields the related item the value actually belongs to.
		/// </summary>
		object UnwrapComponent(object component)
		{
            // A component that is not a custom type descriptor is treated as the owner itself.
            if (component is ICustomTypeDescriptor)
            {
                return ((ICustomTypeDescriptor)component).GetPropertyOwner( this );
            }
            return component;
		}


		public override bool IsReadOnly
		{
            get { return _readOnly; }
		}

		public override bool CanResetValue(object component)
		{
            return _propDesc.CanResetValue(UnwrapComponent(component));
		}

		public override object GetValue(object component)
		{
            return _propDesc.GetValue(UnwrapComponent(component));
		}

		public override void ResetValue(object component)
		{
            _propDesc.ResetValue(UnwrapComponent(component));
		}

		public override void SetValue(object component, object value)
		{
			var obj = UnwrapComponent(component);
            _propDesc.SetValue(obj, value);
			// The merged list is rebuilt after the write because the new value can change which
			// rows or categories appear.
			_service.ItemInstance.Properties.RefreshProperties();
		}

		public override bool ShouldSerializeValue(object component)
		{
			return _propDesc.ShouldSerializeValue(UnwrapComponent(component));
		}

		public override TypeConverter Converter
		{
			get { return _propDesc.Converter; }
		}

		/// <summary>
		/// The editor and converter come from the wrapped descriptor, so the row edits the same way
		/// it does on the related item.
		/// </summary>
		public override object GetEditor(Type editorBaseType)
		{
			return _propDesc.GetEditor(editorBaseType);
		}


		public override bool IsBrowsable
		{
			get
			{
				return _propDesc.IsBrowsable;
			}
		}

        public PropertyDescriptor PropDesc
        {
            get { return _propDesc; }
        }
	}
}
