/*
 * Shows the full name of an item reached through a link as a read-only string row. The component
 * is cast directly to ItemInstance; a set writes nothing and only refreshes the service item's
 * properties.
 */
using System;
using System.ComponentModel;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
	class ItemPropertiesSetLinkPropertyDescriptor : BasePropertyDescriptor
	{
		private ItemPropertiesSetService _service;
		public ItemPropertiesSetLinkPropertyDescriptor(
			string name, string displayName, string category
			, ItemPropertiesSetService service
			)
			: base(typeof(ItemPropertiesSetPropertiesObject), name, typeof(string), new Attribute[] { new CategoryAttribute(category) }, displayName)
		{
			_service = service;
		}

		/// <summary>
		/// A component that is not an ItemInstance throws InvalidCastException here.
		/// </summary>
		static ItemInstance UnwrapComponent(object component)
		{
			return (ItemInstance)component;
		}

		public override object GetValue(object component)
		{
			return UnwrapComponent(component).FullName;
		}

		public override void SetValue(object component, object value)
		{
			_service.ItemInstance.Properties.RefreshProperties();
		}

		public override bool IsReadOnly
		{
            get { return true; }
		}
	}
}
