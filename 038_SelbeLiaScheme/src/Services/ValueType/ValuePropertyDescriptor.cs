/*
 * Exposes a value-type service's value as a property-grid property on
 * ValueServicePropertiesObject, and forwards reads, writes and resets to the shared
 * ValueTypeService. The name, display name and category come from the service's value-property
 * config, and the editors come from the value converter's editor definitions. When the service
 * supplies StandartValues, the converter and the editor switch to picking from that array. The
 * same array is also exposed through ICollectionProvider as a collection the user cannot edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.GUI;
using AlvaVio.Library.Property;
using AlvaVio.Library.Types;
using SelbeLia.Scheme.Helper;

#pragma warning disable 618

namespace SelbeLia.Scheme.Services.ValueType
{
	public class ValuePropertyDescriptor : BasePropertyDescriptor, ICollectionProvider, IExtendedPropertyDescriptor
	{
		private readonly ValueTypeService _service;

		public ValuePropertyDescriptor(ValueTypeService service)
			: base(typeof(ValueServicePropertiesObject), service.Config.ValueProperty.TypeName, 
			       service.NetValueTypeForProperty, CreateAttributes(service), service.Config.ValueProperty.DisplayName)
		{
			_service = service;
		}

		/// <summary>
		/// Adds the category attribute, then one EditorAttribute per converter editor definition;
		/// with no converter or no definitions, only the category is returned.
		/// </summary>
		private static Attribute[] CreateAttributes(ValueTypeService service)
		{
			var attributes = new List<Attribute>();
			attributes.Add(new System.ComponentModel.CategoryAttribute(service.Config.ValueProperty.CategoryName));
			var converter = service.ValueConverter;
			if (converter != null && converter.EditorDefs != null)
			{
				foreach (var editor in converter.EditorDefs)
				{
					attributes.Add(new EditorAttribute(editor.Type, editor.BaseType));
				}
			}
			return attributes.ToArray();
		}

		public override object GetValue(object component)
		{
			// A string-typed property reads the service's string form instead of the raw value.
			if (PropertyType == typeof(string))
			{
				return _service.ValueString;
			}
			return _service.Value;
		}

		public override void SetValue(object component, object value)
		{
			_service.Value = value;
		}

		public override TypeConverter Converter
		{
			get
			{
				// Standard values take precedence over the DateTime converter, and a new converter
				// is built on each read so it reflects the current list and read-only flag.
				if (_service.StandartValues != null)
				{
					var converter = new FromObjectArrayConverter(_service.StandartValues);
					converter.IsReadonly = _service.IsReadonlyStandartValues;
					return converter;
				}
				if (PropertyType == typeof(DateTime))
				{
					return STDateTimeConverter.Instance;
				}
				return base.Converter;
			}
		}

		public override object GetEditor(Type editorBaseType)
		{
			if (_service.StandartValues != null)
			{
				return new SelectFromArrayEditor(_service.StandartValues);
			}
			return base.GetEditor(editorBaseType);
		}

		/// <summary>
		/// The standard values are a fixed choice list, not a collection the user edits.
		/// </summary>
		public bool IsEditableCollection
		{
			get { return false; }
		}

		public ICollection Collection
		{
			get { return _service.StandartValues; }
		}

		public override bool IsReadOnly
		{
			get { return !_service.CanChangeValue; }
		}

		public override bool CanResetValue(object component)
		{
			// A disposed item cannot be reset; otherwise reset is offered only when the item has
			// its own entry for the value property.
			if (_service.ItemInstance.Disposed)
				return false;
			var p = _service.ItemInstance.FindProperty(_service.Config.ValueProperty);
			return p != null;
		}

		public override void ResetValue(object component)
		{
			_service.ResetInitialValue();
		}

		public override bool SupportsChangeEvents
		{
			get
			{
				// Change events are reported as supported only when the value type defines no
				// initial value string.
				var defaultValue = _service.ValueTypeDef.InitialValueString;
				if (defaultValue != null) return false;
				return true;
			}
		}

		public override bool IsBrowsable
		{
			get
			{
				// In simple-properties mode the property is shown only on items flagged as simple;
				// otherwise the base setting applies.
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
		/// <summary>
		/// Returns the service's complex type, typed as object.
		/// </summary>
		public object GetDetailPropertyType
		{
			get { return _service.ComplexType; }
		}
	}
}
