namespace FB.TreeStruct.Properties.View
{
	/// <summary>Дескриптор пин-свойства.</summary>
	public class PinPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>Создает экземпляр класса.</summary>
		/// <param name="property">Свойство.</param>
		/// <param name="pinID">Идентификатор пина.</param>
		/// <param name="componentType">Тип компонента.</param>
		/// <param name="autoApply">Если true, значит применять к свойствам значения автоматически.</param>
		public PinPropertyDescriptor(PinPropertyInstance property, int pinID, System.Type componentType, bool autoApply) : base(property, componentType, autoApply)
		{
			_pinID = pinID;
			// The read-only flag comes from the same call that reads the pin value, so it is fixed
			// for the lifetime of the descriptor.
			_value = Property.GetPinPropertyValue(_pinID, ref _isReadOnly);
			_hasPinValue = Property.HasPinValue(_pinID);
		}

		/// <summary>
		/// Если true, значит это свойство - переопределенное для отдельного пина.
		/// </summary>
		public bool HasPinValue
		{
			get
			{
				return _hasPinValue;
			}
		}

		///<summary>Свойство.</summary>
		private PinPropertyInstance Property
		{
			get
			{
				return ((PinPropertyInstance)_property);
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
			// Any edit in the grid turns the value into a per-pin override.
			if (!_hasPinValue)
			{
				_hasPinValue = true;
			}

			// A new edit cancels a pending reset from ToDefault, so the edited value is applied
			// instead of clearing the override.
			if (_needToResetValue)
			{
				_needToResetValue = false;
			}

			_value = value;
		}

		/// <summary>Применяет значение из редактора к экземпляру свойства.</summary>
		public override bool ApplyValue()
		{
			// A reset has priority: the pin value is set to null even if a value was edited before
			// ToDefault.
			if (_needToResetValue)
			{
				Property[_pinID] = null;
                return true;
			}
			else if (!Equals(Property[_pinID], _value) && _value != null)
			{
				Property[_pinID] = _value;
                return true;
			}
            return false;
		}

        public override bool IsReadOnly
	    {
            get
            {
                return _isReadOnly;
            }
	    }

        public void ToDefault()
        {
            _hasPinValue = false;
            _needToResetValue = true;
            // The grid then shows the property's common value until ApplyValue clears the pin
            // override.
            _value = Property.Value;
        }

		/// <summary>Идентификатор пина.</summary>
		private readonly int _pinID;

		/// <summary>
		/// Если true, значит свойство имеет переопределенное для этого пина значение.
		/// </summary>
		private bool _hasPinValue;

		/// <summary>
		/// Если true, значит при применении переопределенное для пина значение сбрасывается.
		/// </summary>
		private bool _needToResetValue;

		/// <summary>
		/// Если true, значит значение свойства для пина доступно только для чтения.
		/// </summary>
        private bool _isReadOnly;

	}
}
