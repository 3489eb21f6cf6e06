/*
 * Stores a property's value per pin, with fallbacks. Values set for a specific pin live in a
 * hashtable keyed by pin ID. A read returns that value if present, otherwise asks the optional
 * provider, otherwise returns the property's common Value.
 */
using System;
using System.Collections;

namespace FB.TreeStruct.Properties
{
  /// <summary>
  /// Пример задания свойства
  /// Свойство - адрес станции, пин - модуль
  /// 0 - модуль 1
  /// 16 - модуль 2
  /// 32 - модуль 3
  /// </summary>
  [Serializable]
  public class PinPropertyInstance : PropertyInstance
  {
    /// <summary>
    /// Провайдер свойства, который определяет его значение для заданного пина
    /// </summary>
    [NonSerialized]
    IPinPropertyValueProvider _pinPropertyValueProvider;

    /// <summary>
    /// Only pins given an explicit value appear here, and Pins enumerates exactly these keys.
    /// </summary>
    private Hashtable _valueByPinID = new Hashtable();

    public PinPropertyInstance(PropertyType propertyType, IPinPropertyValueProvider pinPropertyValueProvider = null)
      : base(propertyType)
    {
      _pinPropertyValueProvider = pinPropertyValueProvider;
    }

    /// <summary>
    /// Reading resolves the same fallbacks as GetPinPropertyValue but drops the read-only flag.
    /// Assigning null removes the pin's own value, so later reads fall back again.
    /// </summary>
    public object this[int index]
    {
      get
      {
        bool dummy = false;
        return GetPinPropertyValue(index, ref dummy);
      }
      set
      {
        if (value == null)
          _valueByPinID.Remove(index);
        else
          _valueByPinID[index] = value;
      }
    }

    public bool HasPinValue(int pinID)
    {
      return _valueByPinID.ContainsKey(pinID);
    }

    public ICollection Pins
    {
      get { return _valueByPinID.Keys; }
    }

    /// <summary>
    /// The provider is excluded from binary serialization, so after deserialization it stays null
    /// until assigned here.
    /// </summary>
    public IPinPropertyValueProvider PinPropertyValueProvider
    {
      get { return _pinPropertyValueProvider; }
      set { _pinPropertyValueProvider = value; }
    }

    /// <summary>
    /// For example, with pin 16 set to 5 and nothing else, pin 16 yields 5. Pin 32 yields the
    /// provider's non-null value, or Value if there is no provider or it returns null. isReadOnly
    /// is reset to false, and only the provider can set it.
    /// </summary>
    public object GetPinPropertyValue(int pinId, ref bool isReadOnly)
    {
      isReadOnly = false;
      if (_valueByPinID.ContainsKey(pinId))
        return _valueByPinID[pinId];

      if (_pinPropertyValueProvider != null)
      {
        object providedValue = _pinPropertyValueProvider.GetPinPropertyValue(this, pinId, ref isReadOnly);
        if (providedValue != null)
          return providedValue;
      }

      return Value;
    }
  }
}
