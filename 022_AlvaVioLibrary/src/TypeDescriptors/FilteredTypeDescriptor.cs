/*
 * Returns only the properties that AttributeHlp.FilterPropertiesList keeps for the given
 * attributes, wrapped in a new collection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace AlvaVio.Library.TypeDescriptors
{
	public class FilteredTypeDescriptor: CustomTypeDescriptorBase
	{
		public override PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			List<PropertyDescriptor> props = AttributeHlp.FilterPropertiesList(this, attributes);

            return new PropertyDescriptorCollection(props.ToArray()); 
		}
	}
}
