/*
 * Wraps an existing PropertyDescriptor so that it reports itself as read-only while passing value
 * reads and writes to the wrapped descriptor. IsNotChangeableProperty checks for
 * DisableChangeInRTAttribute, which lets callers decide which properties to wrap.
 */
using System;
using System.ComponentModel;

namespace FB
{
  /// <summary>
  ///     Класс описывает свойство, изменить значение которого можно только в режиме проектирования. 
  ///     Свойство с меткой DisableChangeInRTAttribute имеет доступ только на чтение.
  /// </summary>
  public class NotChangeableInRTPropertyDescriptor : AlvaVio.Library.BasePropertyDescriptor
  {
    private PropertyDescriptor _property = null;

    public static bool IsNotChangeableProperty(PropertyDescriptor property)
    {
      foreach (Object attribute in property.Attributes)
      {
        // Exact type comparison: subclasses of the attribute are not matched.
        if (attribute.GetType() == typeof (DisableChangeInRTAttribute))
        {
          return true;
        }
      }

      return false;
    }
    
    private static Attribute[] ConvertCollectionToArray(AttributeCollection collections)
    {
      // Copies the attributes so the wrapper presents the same metadata as the original.
      Attribute[] attributes = new Attribute[collections.Count];

      for (int i = 0; i < collections.Count; ++i)
      {
        attributes[i] = collections[i];
      }
      return attributes;
    }

    public NotChangeableInRTPropertyDescriptor(PropertyDescriptor property) :
      base(property.ComponentType, property.Name, property.PropertyType, ConvertCollectionToArray(property.Attributes))
    {
      _property = property;
    }

    public override object GetValue(object component)
    {
      return _property.GetValue(component);
    }

    public override void SetValue(object component, object value)
    {
      // Writes still pass through to the wrapped descriptor; only IsReadOnly changes.
      _property.SetValue(component, value);
    }

    public override bool IsReadOnly
    {
      get { return true; }
    }
  }
}
