/*
 * Holds the value of one typed property on an item, with a version counter, undo recording and
 * change notification, plus a descriptor layer that lets property grids edit it. SetValue checks
 * min and max bounds, converts to the type's value type, bumps the version, notifies the item and
 * records the change inside a transaction, restoring the old value if a step throws.
 * SetValueInternal skips checks, recording and item notification. Registration with MemoryService
 * is deferred: RegisterMethod only sets a flag, and the register happens once Item is given a
 * non-null item. PropertiesObject wraps the instance in a type descriptor whose single property
 * reads and writes Value.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances.Property;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
  public class PropertyInstance : InstanceBase, IEquatable<PropertyInstance>, IPropertiesObjectProvider
  {
    #region Static Methods

    /// <summary>
    /// Strings over 100 characters are cut to 100 plus "...", so a 250-character text shows as 103
    /// characters; null gives an empty string.
    /// </summary>
    private static string GetDisplayStringValue(object value)
    {
      if (value is string)
      {
        string stringValue = (string)value;
        return stringValue.Length <= 100 ? stringValue : stringValue.Substring(0, 100) + "...";
      }

      return value != null ? value.ToString() : "";
    }

    #endregion
    #region Private Fields

    /// <summary>
    /// Owning item; the setter registers or unregisters this instance as it is attached or
    /// detached.
    /// </summary>
    private ItemInstance _item;

    private object _value;

    /// <summary>
    /// Raised by one on each SetValue, lowered again on rollback; SetValueInternal can overwrite it
    /// directly.
    /// </summary>
    private long _valueVersion;

    /// <summary>
    /// Set by RegisterMethod and consumed the first time Item receives a non-null item.
    /// </summary>
    private bool _needToRegister;

    #endregion
    #region Public Properties

    /// <summary>
    /// Type of value
    /// </summary>
    public PropertyType PropertyType { get { return (PropertyType)TypeBase; } }

    /// <summary>
    /// Value
    /// </summary>
    public object Value { get { return _value; } set { if (!Equals(_value, value)) SetValue(value, true); } }

    /// <summary>
    /// Значение сохраняется в хранилище в случае, если версия свойства изменилась
    /// </summary>
    public long ValueVersion { get { return _valueVersion; } }

    /// <summary>
    /// Установка значения без проверок
    /// </summary>
    /// <param name="value"></param>
    /// <param name="valueVersion">Если указано значение большее -1, то оно устанавливается в хранилище без увеличения, в противном случае версия увеличивается</param>
    public void SetValueInternal(object value, long valueVersion = 0)
    {
      // Conversion is done only when the property type declares a value type; otherwise the value
      // is stored as given.
      if (PropertyType.ValueType != null)
        _value = ConversionUtils.Convert(value, PropertyType.ValueType);
      else
        _value = value;

      // Only -1 increments: version 5 becomes 6. Any other argument is stored as is, so a call
      // with the default 0 sets the version to 0.
      _valueVersion = valueVersion == -1 ? _valueVersion + 1 : valueVersion;

      // Only the instance's own change notification fires; the item is not told and no undo action
      // is recorded.
      NotifyPropertyChanged("Value");
    }

    #endregion
    #region IEquatable

    public bool Equals(PropertyInstance other)
    {
      if (other == null)
        return false;

      if (ReferenceEquals(this, other))
        return true;

      // The owning item is not compared, so the same property type with equal values on two
      // different items counts as equal.
      return Equals(other.TypeBase.TypeName, TypeBase.TypeName) && Equals(other.Value, Value);
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // Exact type match is required, so instances of derived classes are never equal to a
      // PropertyInstance here.
      if (obj.GetType() != typeof(PropertyInstance))
        return false;

      return Equals((PropertyInstance)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Built from the same two parts Equals compares, so equal instances hash alike; a null
        // value contributes 0.
        return ((Value != null ? Value.GetHashCode() : 0) * 397) ^ TypeBase.TypeName.GetHashCode();
      }
    }

    #endregion
    #region IPropertiesObjectProvider Members

    public object PropertiesObject
    {
      get
      {
        // A value that supplies its own properties object is shown through it; otherwise the
        // instance itself is wrapped.
        return Value is IPropertiesObjectProvider ? ((IPropertiesObjectProvider)Value).PropertiesObject : new PropertyInstancePropertiesObject(this);
      }
    }

    public PropertyDescriptor FindProperty(string name)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Public Members

    public ItemInstance Item
    {
      get { return _item;} 
      set
      {
        // Detaching from an item calls Unregister before the field is cleared.
        if (_item != null && value == null)
          Unregister();
        _item = value;
        // A pending registration completes here once there is an item; the flag is cleared even
        // when no MemoryService exists, so it is not retried.
        if (_needToRegister && _item != null)
        {
          MemoryService memoryService = SystemServices.Instance.GetService<MemoryService>();
          if (memoryService != null)
            memoryService.RegisterPropertyInstance(this);
          _needToRegister = false;
        }
        NotifyPropertyChanged("Item");
      }
    }

    public override string ToString()
    {
      return string.Format("{0}:{1} = {2}", _item, PropertyType.DisplayName, GetDisplayStringValue(Value));
    }

    public void SetValue(object value, bool fireEvent, bool allowMergeToPrevious = false)
    {
      // No prebuilt action is passed, so the change is recorded by the default path in the
      // overload below.
      SetValue(value, null, fireEvent, allowMergeToPrevious);
    }

    public void SetValue(object value, IAction changeAction, bool fireEvent, bool allowMergeToPrevious = false)
    {
      // An unchanged value returns at once: no version bump, no event, no transaction.
      if (Equals(value, _value)) return;

      double? minValue = null;
      double? maxValue = null;

      // Bounds come from the item's defaults for this property type; only values that are doubles
      // count, any other kind is ignored.
      object minValueObject = Item.GetDefaultPropertyValue(PropertyType, PropertyDefAttribute.MinValue);
      if (minValueObject is double)
        minValue = (double)minValueObject;

      object maxValueObject = Item.GetDefaultPropertyValue(PropertyType, PropertyDefAttribute.MaxValue);
      if (maxValueObject is double)
        maxValue = (double)maxValueObject;

      if ((minValue != null || maxValue != null))
      {
        // A null value skips the range check. With MaxValue 10, setting 12 converts to 12.0 and
        // throws ArgumentException before any state changes.
        if (value != null)
        {
          double doubleValue = ConversionUtils.Convert<double>(value);
          if (minValue != null && doubleValue < minValue)
            throw new ArgumentException(string.Format("Значение '{0}' не должно быть меньше {1}", PropertyType.DisplayName, minValue));
          if (maxValue != null && doubleValue > maxValue)
            throw new ArgumentException(string.Format("Значение '{0}' не должно быть больше {1}", PropertyType.DisplayName, maxValue));

        }
      }

      object oldValue = _value;
      // The old value, or the neutral type's default when it was null, serves as the previous
      // value in the item event, the transaction text and the rollback notification.
      object defaultValue = _value ?? Item.GetDefaultPropertyValue(PropertyType.NeutralPropertyType, PropertyDefAttribute.Value);

      // A description naming the item, property, new and previous values is built only when none
      // is assigned yet; otherwise null is passed.
      using (
        Transaction t = Item.ActionManager.CreateTransaction(
          Item.ActionManager.RecordingTransDescriptionAssigned ? null : string.Format("{0}. {1} = {2}, Предыдущее={3}",
            Item.FullName, PropertyType.DisplayName, GetDisplayStringValue(value), GetDisplayStringValue(defaultValue))))
      {
        // Conversion is skipped when the value already has the right type; null stays null.
        if (PropertyType.ValueType != null && (!PropertyType.ValueType.IsInstanceOfType(value)))
          _value = value != null ? ConversionUtils.Convert(value, PropertyType.ValueType) : null;
        else
          _value = value;

        _valueVersion++;

        try
        {
          // The item is told of the change on the neutral property type, with a null new value
          // replaced by its default.
          if (fireEvent && Item != null)
            Item.OnPropertyChanged(PropertyType.NeutralPropertyType,
              defaultValue, _value ?? Item.GetDefaultPropertyValue(PropertyType.NeutralPropertyType, PropertyDefAttribute.Value));

          if (_item.ProjectInstance != null)
          {
            // Three recording paths: without an action or merging, the project's
            // OnItemPropertyChanged gets the old value; with merging, a mergeable
            // ItemPropertyChangeAction is recorded; a supplied action is recorded if an
            // ActionManager exists.
            if (changeAction == null)
            {
              if (allowMergeToPrevious)
              {
                IAction action = new ItemPropertyChangeAction(this, oldValue, true);
                action.AllowToMergeWithPrevious = true;
                _item.ProjectInstance.ActionManager.RecordAction(action);
              }
              else
                _item.ProjectInstance.OnItemPropertyChanged(this, oldValue);
            }
            else if (_item.ProjectInstance.ActionManager != null)
            {
              _item.ProjectInstance.ActionManager.RecordAction(changeAction);
            }
          }
        }
        catch (Exception)
        {
          // Rollback restores the old value and version and notifies the item again; a failure of
          // that notification is only traced, so the original exception is the one rethrown.
          _value = oldValue;
          _valueVersion--;

          try
          {
            if (fireEvent && Item != null)
              Item.OnPropertyChanged(PropertyType, null, defaultValue);
          }
          catch (Exception ex)
          {
            TimedTrace.WriteException(ex, Item, PropertyType, value);
          }
          throw;
        }
        // Commit runs only when no step threw.
        t.Commit();
      }
      // Fires after the transaction block has closed, and not at all on early return or failure.
      NotifyPropertyChanged("Value");
    }

    public override void RegisterMethod()
    {
      // Registration waits for the Item setter, which performs it once an item is assigned.
      _needToRegister = true;
    }

    public override void UnregisterMethod()
    {
      // Unregistration is immediate; nothing happens if no MemoryService is available.
      MemoryService memoryService = SystemServices.Instance.GetService<MemoryService>();
      if (memoryService != null)
        memoryService.UnregisterPropertyInstance(this);
    }

    #endregion
    #region Constructors

    public PropertyInstance()
    {
    }

    #endregion
  } //of class

} //namespace

namespace AlvaVio.Framework.Core.DataModel.Instances.Property
{
  public class PropertyInstancePropertiesObject : CustomTypeDescriptorBase
  {
    /// <summary>
    /// Null lets the descriptor fall back to the property type's ReadOnly flag; true or false
    /// overrides it.
    /// </summary>
    public bool? ReadOnly;
    private readonly PropertyInstance _instance;

    public PropertyInstancePropertiesObject(PropertyInstance instance)
    {
      _instance = instance;
    }

    public PropertyInstance Instance
    {
      get { return _instance; }
    }

    public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      // Always exactly one descriptor, whatever attributes filter is passed.
      var properties = new PropertyDescriptorCollection(null);

      properties.Add(new PropertyInstancePropertyDescriptor(_instance, ReadOnly));

      return properties;
    }
  }

  public class PropertyInstancePropertyDescriptor : BasePropertyDescriptor
  {
    private readonly PropertyType _property;
    private readonly bool _readOnly;

    /// <summary>
    /// Named by the property type's TypeName, typed by its ValueType, labelled with DisplayName,
    /// and given a CategoryAttribute only when a category name is set.
    /// </summary>
    public PropertyInstancePropertyDescriptor(PropertyInstance instance, bool? readOnly)
      : base(instance.GetType(), instance.PropertyType.TypeName, instance.PropertyType.ValueType,
             string.IsNullOrEmpty(instance.PropertyType.CategoryName)
               ? new Attribute[] { }
               : new Attribute[] { new CategoryAttribute(instance.PropertyType.CategoryName) },
             instance.PropertyType.DisplayName)
    {
      _property = instance.PropertyType;
      _readOnly = readOnly ?? _property.ReadOnly;
    }

    static PropertyInstance UnwrapComponent(object component)
    {
      // The component must be a PropertyInstancePropertiesObject; any other type throws
      // InvalidCastException at the cast.
      var instnace = (PropertyInstancePropertiesObject)component;
      return instnace.Instance;
    }

    #region Overrides of PropertyDescriptor

    public override object GetValue(object component)
    {
      return UnwrapComponent(component).Value;
    }

    public override void SetValue(object component, object value)
    {
      // Writing through Value ignores equal values and otherwise takes the full SetValue path with
      // the item event enabled.
      UnwrapComponent(component).Value = value;
    }

    public override bool SupportsChangeEvents
    {
      get { return true; }
    }

    #region Overrides of MemberDescriptor

    public override string Category
    {
      get { return string.IsNullOrEmpty(_property.CategoryName) ? base.Category : _property.CategoryName; }
    }

    #endregion

    private void OnPropertyChanged(object component, PropertyChangedEventArgs e)
    {
      // Only "Value" notifications become value-changed events; "Item" and others are dropped.
      if (e.PropertyName == "Value")
      {
        OnValueChanged(component, e);
      }
    }

    public override void AddValueChanged(object component, EventHandler handler)
    {
      var i = UnwrapComponent(component);
      // The descriptor subscribes to the instance's PropertyChanged only for the first handler,
      // and handlers are stored against the unwrapped instance rather than the wrapper.
      if (GetValueChangedHandler(i) == null)
      {
        i.PropertyChanged += OnPropertyChanged;
      }
      base.AddValueChanged(i, handler);
    }

    public override void RemoveValueChanged(object component, EventHandler handler)
    {
      var i = UnwrapComponent(component);
      base.RemoveValueChanged(i, handler);
      // The subscription is dropped only after the last handler is gone, mirroring
      // AddValueChanged.
      if (GetValueChangedHandler(i) == null)
      {
        i.PropertyChanged -= OnPropertyChanged;
      }
    }

    public override TypeConverter Converter
    {
      // Converter and editor are obtained from the property type's services rather than from
      // attributes.
      get { return _property.CreateService<TypeConverter>(); }
    }

    public override object GetEditor(Type editorBaseType)
    {
      return _property.CreateService(editorBaseType);
    }

    public override bool IsReadOnly
    {
      get { return _readOnly; }
    }

    #endregion
  }
}
