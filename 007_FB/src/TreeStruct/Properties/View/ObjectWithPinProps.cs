using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Library;

namespace FB.TreeStruct.Properties.View
{
	/// <summary>
	/// Объект с пин-свойствами для представления их в PropertyGrid одним списком.
	/// </summary>
	public class ObjectWithPinProps : ObjectWithProps
	{
		/// <summary>Создает экземпляр класса ObjectWithPinProps.</summary>
		/// <param name="properties">Свойства.</param>
		/// <param name="pinID">Идентификатор пина.</param>
		public ObjectWithPinProps(IEnumerable<PropertyInstance> properties, int pinID) : base(properties, null)
		{
			// The base is given no host instance, so ApplyChanges on this object applies the values
			// without rebuilding a pin map when a refreshing property changes.
			_pinID = pinID;
			_propertyDescriptors = new PropertyDescriptorCollection(null);

			foreach (var prop in properties)
			{
				// Only pin properties are shown; ordinary properties in the list get no
				// descriptor.
				if (prop is PinPropertyInstance)
				{
					_propertyDescriptors.Add(new PinPropertyDescriptor((PinPropertyInstance)prop, _pinID, GetType(), false));
				}
			}
		}

		/// <summary>
		/// Marks every pin value for reset; the overrides are cleared only when each descriptor's
		/// ApplyValue runs.
		/// </summary>
		public void ToDefault()
		{
			foreach (PinPropertyDescriptor propdescr in _propertyDescriptors)
			{
                propdescr.ToDefault();
			}
		}

		/// <summary>
		/// Если true, значит есть хотя бы одно свойство с переопределенным значением.
		/// </summary>
		public bool HasAnyPinValue
		{
			get
			{
				// True as soon as one descriptor has an override; an object with no pin properties
				// reports false.
				foreach(PinPropertyDescriptor propDescr in _propertyDescriptors)
				{
					if (propDescr.HasPinValue)
					{ return true; }
				}
				return false;
			}
		}

		/// <summary>Идентификатор пина.</summary>
		private readonly int _pinID;
	}
}
