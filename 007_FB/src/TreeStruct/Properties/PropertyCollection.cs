/*
 * Keeps an item's list of property instances and syncs it with the item type's property
 * definitions. SynchProperties drops instances that have no definition, adds instances for new
 * definitions and refreshes the name, description and type of the rest. Lookups search the list
 * linearly by PropID and read pin properties through their pin values. WriteBinary saves only the
 * properties meant for the configuration that hold a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using AlvaVio.Library;
using AlvaVio.Library.Collections;

using FB.TreeStruct.Properties.Comparies;
using FB.TreeStruct.Properties.View;
using FB.TreeStruct.Properties.Config;

namespace FB.TreeStruct.Properties
{
  [Serializable]
  public class PropertyCollection
  {
    public int Count
    {
      get { return _properties.Count; }
    }


    /// <summary>
    /// Returns a new array, so changing the array does not change the collection.
    /// </summary>
    public PropertyInstance[] Properties
    {
      get { return _properties.ToArray(); }
    }


    /// <summary>
    /// Возвращает значение свойства с заданным идентификатором
    /// </summary>
    public T GetValue<T>(int propID)
    {
      return GetValue<T>(propID, 0);
    }

    /// <summary>
    /// Возвращает значение свойства с заданным идентификатором
    /// </summary>
    /// <param name="pinID">Для каких входов/выходов запрашивается значение (0 если свойство не для входа/выхода)</param>
    public T GetValue<T>(int propID, int pinID)
    {
      // The first instance with the PropID wins. A pin property is read through its indexer, so a
      // missing pin value falls back to the provider or the common Value. No match, or no list at
      // all, raises an exception.
      if (_properties != null)
      {
        foreach (PropertyInstance pi in _properties)
        {
          if (pi.PropID == propID)
          {
            PinPropertyInstance pin = pi as PinPropertyInstance;
            object val;
            if (pin != null)
              val = pin[pinID];
            else
              val = pi.Value;
            return ConversionUtils.Convert<T>(val);
          }
        }
      }

      throw new Exception(String.Format("Не могу найти свойство {0} у {1}", propID, this));
    }

    /// <remarks>
    /// Возвращает NULL если свойства с заданным IDPropID нету, иначе его значение (Pin PropInstance)
    /// </remarks>
    public object FindValue(int propID, int pinID)
    {
      // Unlike GetValue, a pin property answers only with its own explicit pin value. Without one
      // the loop goes on, so a later instance with the same PropID may still answer, and otherwise
      // null comes back. A plain property whose value is null also returns null, which looks the
      // same as no match.
      if (_properties != null)
      {
        foreach (PropertyInstance pi in _properties)
          if (pi.PropID == propID)
          {
            PinPropertyInstance pin = pi as PinPropertyInstance;
            if (pin != null)
            {
              // Это свойство с Pin-ом, можем ли мы вернуть значение для заданного pinID ?
              if (pin.HasPinValue(pinID))
                return pin[pinID];
              // нет не можем - возвращаем null, т.к pin propInstance нету
            }
            else
            {
              // Не pin property - это простое свойство
              return pi.Value;
            }
          }
      }
      return null;
    }

    public List<PropertyDescriptor> GetPropertyDescriptorCollection()
    {
      var ee = new List<PropertyDescriptor>();
      foreach (PropertyInstance pi in _properties)
      {
        ee.Add(new PropertyDescriptor(pi, GetType(), true));
      }
      return ee;
    }

    public void SynchProperties(PropertyType[] propertyTypes)
    {
      // Null inputs are normalized so the synchronizer always gets two collections; an empty type
      // list removes every instance.
      if (_properties == null)
        _properties = new List<PropertyInstance>();

      if (propertyTypes == null)
        propertyTypes = new PropertyType[0];

      // As used below, Lefts are instances with no matching type, Rights are types with no
      // instance, and PairBoths are the matched instance-type pairs.
      SynchroResults results = Synchronizer.SynchronizeFast(_properties as ICollection, propertyTypes, new PropertyInstanceComparer(), new PropertyTypeComparer(), new InstanceToTypeComparer());

      foreach (var property in results.Lefts)
        _properties.Remove((PropertyInstance)property);

      foreach (PropertyType newPropertyType in results.Rights)
      {
        // A definition that cannot become an instance is traced and skipped, so one bad definition
        // does not stop the others.
        try
        {
          _properties.Add(PropertyInstance.CreatePropertyInstance(newPropertyType));
        }
        catch (Exception ex)
        {
          TimedTrace.WriteException(false, ex);
        }
      }

      // Only the pairs matched before the additions are refreshed; the newly created instances
      // already took their name, type and starting value from the definition.
      UpdateProperties(results);
    }


    private void UpdateProperties(SynchroResults results)
    {
      foreach (Pair pair in results.PairBoths)
      {
        PropertyInstance propertyInstance = (PropertyInstance)pair.First;
        PropertyType propertyType = (PropertyType)pair.Second;

        if (propertyInstance.Name != propertyType.Name)
          propertyInstance.Name = propertyType.Name;

        UpdateType(propertyInstance, propertyType);
      }
    }

    /// <summary>
    /// The description is always copied. The value is converted only when the resolved CLR type
    /// changes; if that conversion throws, the instance keeps the new type with its old value.
    /// </summary>
    private void UpdateType(PropertyInstance instance, PropertyType type)
    {
      instance.Description = type.Description;

      Type propType = TypeHlp.StringToType(type.Type);

      if (instance.PropertyType != propType)
      {
        instance.PropertyType = propType;

        try
        {
          instance.Value = ConversionUtils.Convert(instance.Value, propType);
        }
        catch (Exception ex)
        {
          TimedTrace.WriteException(false, ex);
        }
      }
    }

    public void AddProperty(PropertyInstance property)
    {
      if (_properties == null)
        _properties = new List<PropertyInstance>();

      // An instance with the same category and PropID is replaced, and the newcomer goes to the
      // end of the list instead of the old one's place.
      var oldProperty = _properties.FirstOrDefault(prop => prop.IsSame(property));
      if (oldProperty != null)
      {
        _properties.Remove(oldProperty);
      }

      _properties.Add(property);
    }


    public void WriteBinary(BinaryWriterHlp writerHlp, System.IO.BinaryWriter w)
    {
      // Properties marked NotStoreInConfig and properties with a null value are not written.
      PropertyConfig[] cfg =
        _properties.Where(prop => prop.Category != PropertyCategory.NotStoreInConfig && prop.Value != null)
                   .Select(prop => new PropertyConfig(prop, 1)).ToArray();

      PropertyConfig.WriteBinary(writerHlp, w, cfg);
    }

    List<PropertyInstance> _properties;
  }
}
