/*
 * Exposes a value-type service's type as a string property, taking its name, category and display
 * name from the type-property config and its editor from the configured UI editor. Reads and
 * writes go through ValueTypeString, and reset clears the item's stored type property.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.GUI;
using AlvaVio.Library.Property;

namespace SelbeLia.Scheme.Services.ValueType
{
	public class ValueTypePropertyDescriptor : BasePropertyDescriptor
	{
		private readonly ValueTypeService _service;

		public ValueTypePropertyDescriptor(ValueTypeService service)
			: base(typeof(ValueServicePropertiesObject), service.Config.TypeProperty.TypeName, typeof (string),
			       new Attribute[]{new CategoryAttribute(service.Config.TypeProperty.CategoryName), 
				       new EditorAttribute(service.Config.UIValueTypeEditor, typeof (System.Drawing.Design.UITypeEditor))},
				   service.Config.TypeProperty.DisplayName)
		{
			_service = service;
		}

		public override object GetValue(object component)
		{
			return _service.ValueTypeString;
		}

		public override void SetValue(object component, object value)
		{
			// Null stays null, and any other value is stored as the result of its ToString.
			_service.ValueTypeString = value == null ? null : value.ToString();

		}

		public override bool IsReadOnly
		{
			get { return !_service.CanChangeValueType; }
		}

		public override bool CanResetValue(object component)
		{
			// Reset is offered only when the item has its own entry for the type property.
			var p = _service.ItemInstance.FindProperty(_service.Config.TypeProperty);
			return p != null;
		}

		public override void ResetValue(object component)
		{
			_service.ItemInstance.ResetProperty(_service.Config.TypeProperty);
		}

		public override bool IsBrowsable
		{
			get
			{
				// In simple-properties mode only items flagged as simple show this property.
				if (CommonSettings.SimpleProperties)
				{
					var isSimple = _service.ItemInstance.GetPropertyValue<bool>(CommonProperties.IsSimpleProperty);
					if (isSimple)
					{
						return true;
					}
					return false;
				}
				return base.IsBrowsable;
			}
		}
	}
}
