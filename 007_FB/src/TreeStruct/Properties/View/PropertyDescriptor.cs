using System;
using AlvaVio.Library;

namespace FB.TreeStruct.Properties.View
{
	/// <summary>Дескриптор свойства.</summary>
	public class PropertyDescriptor : BasePropertyDescriptor
	{
		/// <summary>Создает экземпляр класса PropertyDescriptor.</summary>
		/// <param name="property">Свойство.</param>
		/// <param name="componentType">Тип компонента.</param>
		/// <param name="autoApply">Если true, значит применять к свойствам значения автоматически.</param>
		public PropertyDescriptor(PropertyInstance property, Type componentType, bool autoApply)
			: base(componentType, property.Name, property.PropertyType)
		{
			_property = property;
			// The editor starts from the property's current value; GetValue returns this copy, not
			// the live property value.
			_value = _property.Value;
			_autoApply = autoApply;
			_refresh = property.Refresh;
		}

		/// <summary>Описание свойства.</summary>
		public override string Description
		{
			get
			{
				// An empty or missing description falls back to the base description.
				return string.IsNullOrEmpty(_property.Description) ? base.Description : _property.Description;
			}
		}

		public bool Refresh
		{
			get
			{
				return _refresh;
			}
		}
		/// <summary>При переопределении в производном классе возвращает значение компонента.</summary>
		/// <param name="component">Компонент, для которого требуется получить свойство.</param>
		public override object GetValue(object component)
		{
			return _value;
		}

		/// <summary>При переопределении в производном классе устанавливает значение компонента.</summary>
		/// <param name="component">Компонент, для которого требуется установить свойство.</param>
		/// <param name="value">Присваемое значение.</param>
		public override void SetValue(object component, object value)
		{
			_value = value;

			// With autoApply each grid edit is written straight to the property; otherwise it
			// waits for ApplyValue.
			if (_autoApply)
			{
				ApplyValue();
			}
		}

		/// <summary>Применяет значение из редактора к экземпляру свойства.</summary>
		public virtual bool ApplyValue()
		{
			// Reports whether the value changed, so callers can react (for example, rebuild a pin
			// map) only on a real change.
			if (!Equals(_property.Value, _value))
			{
				_property.Value = _value;
				return true;
			}
			return false;
		}

		/// <summary>Экземпляр свойства.</summary>
		protected PropertyInstance _property;

		/// <summary>Значение, показываемое в редакторе.</summary>
		protected object _value;

		/// <summary>
		/// Если true, значит сразу применять значение из редактора к значению свойства.
		/// </summary>
		private bool _autoApply;

		private bool _refresh;
	}
}
