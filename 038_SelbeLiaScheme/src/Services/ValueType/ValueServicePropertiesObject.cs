/*
 * Builds the expandable property-grid view of a ValueTypeService: the value descriptor appears
 * only when the service uses a value, and the type descriptor always follows it, both created
 * fresh on each query.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using AlvaVio.Library.Types;

namespace SelbeLia.Scheme.Services.ValueType
{
	[TypeConverter(typeof (ExpandableObjectConverter))]
	public class ValueServicePropertiesObject : CustomTypeDescriptorBase
	{
		private readonly ValueTypeService _service;

		public ValueServicePropertiesObject(ValueTypeService service)
		{
			_service = service;
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var props = new PropertyDescriptorCollection(null);
			if (_service.UseValue)
			{
				props.Add(new ValuePropertyDescriptor(_service));
			}
			props.Add(new ValueTypePropertyDescriptor(_service));
			return props;
		}
	}
}
