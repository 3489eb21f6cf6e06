using System;
using AlvaVio.Library;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Pins
{
	/// <summary>
	/// Позволяет гибко получать значение из значения либо связанного пина.
	/// То есть, пользователь может привязать параметр как к пину, так и к константе, оставаясь
	/// в рамках только одного типа пина - растянутого числа.
	/// </summary>
	/// <typeparam name="T">Тип значения.</typeparam>
	public class PinOrValueHolder<T> : IDisposable where T : struct
	{
		private T? _value;
		private RTPinHlp _pin;
		private object _originValue;

		/// <summary>
		/// Инициализирует класс.
		/// </summary>
		/// <param name="value">Значение. Может быть либо именем пина - тогда будет пытаться найти этот пин, либо
		/// непосредственно значением (не null и не строкой), либо ещё чем - в этом случае ожидается, что значение
		/// является объектом, реализующим IPinInternal</param>
		/// <param name="treeObject">Объект, от которого может быть зависит, например, имя пина.</param>
		public bool Init( object value, ITreeObjectHlp treeObject )
		{
			_originValue = value;
			if (value is string)
			{
				// If no RT pin is connected, Pin stays null and the holder falls back to the
				// constant.
				var pin = treeObject.GetParent( EParentType.PT_OBJECT_LIST ).GetChild( (string) value ) as ITreePinHlp;
				if (pin == null) return false;
				_pin = pin.GetConnectedRTPin();
			}
			else if( value is SelbeLia.Interfaces.IPinInternal )
			{
				_pin = new RTPinHlp( value );
			}
			else if (value != null)
			{
				_value = value.Convert<T>();
			}
			return true;
		}

		public T Value
		{
			get
			{
				// A bound pin takes priority over any stored constant.
				if (Pin != null)
				{
					return Pin.ObjectValue.Convert<T>();
				}
				// Without a pin or value, null is converted to T.
				return (_value ?? ((object)null).Convert<T>());
			}
			set { _value = value; }
		}

		/// <summary>
		/// TRUE, если параметр задан либо пином, либо значением; Если значение пина битое, 
		/// метод всё ещё будет возвращать TRUE.
		/// </summary>
		public bool Defined
		{
			get { return (Pin != null || _value.HasValue); }
		}

		public object OriginValue
		{
			get { return _originValue;}
		}

		/// <summary>
		/// Связанный пин или null.
		/// </summary>
		public RTPinHlp Pin
		{
			get { return _pin; }
		}

		public void Dispose()
		{
			// Only a pin is released; a constant holder owns nothing.
			Pin?.FullDispose();
		}
	}
}
