/*
 * Holds one named, typed property value along with its ID, category, scope and refresh flag. It is
 * built either from a PropertyType definition, which also picks its starting value, or from
 * explicit parts. Assigned values are converted to the stored type, and two instances count as the
 * same property when their category and ID match.
 */
using System;
using System.Xml.Serialization;

using AlvaVio.Library;

namespace FB.TreeStruct.Properties
{
  [Serializable]
  public class PropertyInstance
  {
    /// <summary>
    /// Always throws; instances have to be built from a definition or from explicit parts.
    /// </summary>
    public PropertyInstance()
    {
      throw new NotSupportedException("This constructor is only for XmlSerializer");
    }

    public PropertyInstance(PropertyType propertyType)
      : this(propertyType, null)
    {
    }

    public PropertyInstance(PropertyType propertyType, object value)
    {
      PropID = propertyType.PropID;
      _category = propertyType.Category;
      _name = propertyType.Name;
      _propertyType = TypeHlp.StringToType(propertyType.Type, true, true);
      // The starting value is picked in order: the given value, then the definition's DefaultValue
      // text, then an empty string for String, else Activator.CreateInstance. That last step gives
      // the default for value types, such as 0 for Int32.
      if (value != null)
        _value = PersistenceUtils.ConvertPersistValue(value, _propertyType);
      else if (!String.IsNullOrEmpty(propertyType.DefaultValue))
        _value = PersistenceUtils.ConvertPersistValue(propertyType.DefaultValue, _propertyType);
      else if (_propertyType == typeof(String))
        _value = "";
      else
        _value = Activator.CreateInstance(_propertyType);
      _scope = propertyType.PropertyScope;
      _refresh = propertyType.Refresh;

    }

    /// <summary>
    /// Leaves the value null and Description unset.
    /// </summary>
    public PropertyInstance(int propId, PropertyCategory category, string name, Type propertyType, PropertyScope scope, bool refresh)
    {
      PropID = propId;
      _category = category;
      _name = name;
      _propertyType = propertyType;
      _scope = scope;
      _refresh = refresh;
    }

    public bool Refresh
    {
      get
      {
        return _refresh;
      }
    }
    public PropertyScope Scope
    {
      get
      {
        return _scope;

      }
    }

    /// <summary>
    /// A scope with the Pin or the Template flag set gets a PinPropertyInstance that receives the
    /// provider. Any other scope gets a plain instance, and the provider is ignored.
    /// </summary>
    public static PropertyInstance CreatePropertyInstance(PropertyType propertyType, IPinPropertyValueProvider pinPropertyValueProvider = null)
    {
      if ((propertyType.PropertyScope & PropertyScope.Pin) != 0 || (propertyType.PropertyScope & PropertyScope.Template) != 0)
        return new PinPropertyInstance(propertyType, pinPropertyValueProvider);

      return new PropertyInstance(propertyType);
    }

    public string Name
    {
      get
      {
        return _name;
      }

      set
      {
        _name = value;
      }
    }

    public object Value
    {
      get
      {
        return _value;
      }

      // Values are converted to the stored type; if there is no type, they are kept as given.
      set
      {
        if (_propertyType == null)
          _value = value;
        else
          _value = ConversionUtils.Convert(value, _propertyType);
      }
    }

    public PropertyCategory Category
    {
      get
      {
        return _category;
      }

      // The category is fixed at construction, and assigning it throws.
      set
      {
        throw new NotSupportedException();
      }
    }

    [XmlIgnore]
    public Type PropertyType
    {
      get
      {
        return _propertyType;
      }

      // Changing the type does not convert the current value; PropertyCollection.UpdateType does
      // that separately.
      set
      {
        _propertyType = value;
      }
    }

    /// <summary>
    /// Описанeие
    /// </summary>
    /// <remarks>
    /// NonSerialized.
    /// </remarks>
    [NonSerialized]
    public string Description;

    public readonly int PropID;
    private string _name;
    private Type _propertyType;
    private object _value;
    private PropertyCategory _category;
    private PropertyScope _scope;
    private bool _refresh; //Признак обновления свойства

    /// <summary>
    /// Name, type and value are not compared.
    /// </summary>
    public bool IsSame(PropertyInstance other)
    {
      return (_category == other._category) && (PropID == other.PropID);
    }
  }
}
