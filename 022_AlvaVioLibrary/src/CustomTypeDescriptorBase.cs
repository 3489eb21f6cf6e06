/*
 * Implements ICustomTypeDescriptor by passing every query to the static TypeDescriptor with the
 * noCustomTypeDesc flag set to true. With that flag, TypeDescriptor answers from the type's
 * reflected metadata instead of calling back into this interface, which would otherwise recurse
 * without end. Every member is virtual, so a subclass can override only the lists it needs to
 * change.
 */
using System;
using System.ComponentModel;

namespace AlvaVio.Library
{
	/// <summary>
	/// Базовый класс объектов, которым нельзя изменить их системные свойства.
	/// </summary>
	[Serializable]
	public class CustomTypeDescriptorBase : ICustomTypeDescriptor
	{
		#region ICustomTypeDescriptor Members

		public virtual AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public virtual string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public virtual string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public virtual TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public virtual object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public virtual EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			// Calls the filtered overload with a null filter, so overriding that overload alone
			// changes both property lists.
			return GetProperties(null);
		}

		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(this, attributes, true);
		}

		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Every property descriptor is applied to this object itself.
			return this;
		}
		#endregion
	}
}
