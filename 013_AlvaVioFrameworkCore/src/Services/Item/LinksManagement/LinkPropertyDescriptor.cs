/*
 * Shows one linked item in a property grid as a read-only string row under the relations category,
 * whose value is that item's full name.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.Core.Services.Item.LinksManagement
{
	public class LinkPropertyDescriptor : global::AlvaVio.Library.BasePropertyDescriptor
	{

		public LinkPropertyDescriptor(LinkType linkType, DataModel.Instances.LinkDirection direction, DataModel.Instances.ItemInstance otherItem)
			: base(typeof(LinksPropertiesObject), linkType.TypeName + direction, typeof(string), new Attribute[] { new CategoryAttribute(Core.Properties.Resources.LinkPropertyDescriptor_LinkPropertyDescriptor_Отношения) }, linkType.GetDisplayName(direction))
		{
			_otherItem = otherItem;
		}

		public override object GetValue(object component)
		{
			// A missing or disposed item yields an empty string, so the name of a disposed item is
			// never read.
			if (_otherItem == null || _otherItem.Disposed)
				return "";
			else
				return _otherItem.FullName;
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
				if (CommonSettings.SimpleProperties)
					return false;
				else
					return base.IsBrowsable;
			}
		}

		private readonly DataModel.Instances.ItemInstance _otherItem;
	}
}
