using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Library;

namespace FB.TreeStruct.Properties.View
{
	/// <summary>
	/// Объект со свойствами для представления их в PropertyGrid.
	/// </summary>
	public class ObjectWithProps : CustomTypeDescriptorBase
	{
		/// <summary>Создает экземпляр класса ObjectWithProps.</summary>
		/// <param name="properties">Свойства.</param>
		/// <param name="hostInstance">Экземпляр объекта (ФБ или модуль ввода-вывода).</param>
		public ObjectWithProps(IEnumerable<PropertyInstance> properties, FBHostInstance hostInstance)
		{
			_hostInstance = hostInstance;
			_propertyDescriptors = new PropertyDescriptorCollection(null);

			// Every property gets a descriptor without auto-apply, so edits stay in the
			// descriptors until ApplyChanges is called.
			foreach (var property in properties)
			{
				_propertyDescriptors.Add(new PropertyDescriptor(property, GetType(), false));
			}
		}

		///<summary>Возвращает коллекцию дескрипторов свойств.</summary>
		/// <param name="attributes">Массив атрибутов.</param>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return _propertyDescriptors;
		}

		/// <summary>Применяет измененные значения свойств к их значениям.</summary>
		public void ApplyChanges()
		{
			foreach (PropertyDescriptor propDescr in _propertyDescriptors)
			{
				// The flag is reset for every descriptor, so the pin map is rebuilt once per
				// changed refreshing property, not once for the whole batch.
				bool needToRecreatePinMap = false;

				if (propDescr.ApplyValue())
				{
					if (propDescr.Refresh)
					{
						needToRecreatePinMap = true;
					}
				}

				if (needToRecreatePinMap && _hostInstance != null)
				{
					// A pin map rebuild happens only when the value really changed, the
					// property is marked Refresh and there is a host instance to rebuild.
					_hostInstance.HostObject.RecreatePinMap();
				}
			}
		}

		/// <summary>Экземпляр объекта (ФБ или модуль ввода-вывода).</summary>
		private readonly FBHostInstance _hostInstance;

		/// <summary>Дескрипторы свойств.</summary>
		protected PropertyDescriptorCollection _propertyDescriptors;
	}
}
