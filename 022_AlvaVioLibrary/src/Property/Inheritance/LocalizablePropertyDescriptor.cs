/*
 * Wraps another PropertyDescriptor and forwards nearly every member to it, adding three things. A
 * component that implements ICustomTypeDescriptor is replaced by the owner it reports for the
 * wrapped descriptor. Writes are gated by the CommonSettings permission check. Under the en-US UI
 * culture, the display name becomes the raw property name, the description is empty and the
 * category is fixed. It also supplies a list of values through ICollectionProvider, taken from the
 * wrapped descriptor or from an enum type.
 */
using System.ComponentModel;
using System.Collections;
using System;
using System.Threading;
using System.Linq;
using AlvaVio.Library.Property.Inheritance;
using AlvaVio.Library.Types;

namespace AlvaVio.Library.Property.Inheritance
{

    public class LocalizablePropertyDescriptor : PropertyDescriptor, ICollectionProvider
    {
        private readonly PropertyDescriptor _propDesc; 
        /// <summary>
        /// Stays null when the name-and-attributes constructor is used, and SetValue then skips the
        /// permission check.
        /// </summary>
        private CommonSettings Settings; 
        private readonly Type _componentType;
        private readonly string _componentPropName;

        /// <summary>
        /// Copies the name and attributes from the wrapped descriptor.
        /// </summary>
        public LocalizablePropertyDescriptor(PropertyDescriptor propDesc, CommonSettings settings)
            : this(propDesc, propDesc.Name, propDesc.Attributes.Cast<Attribute>().ToArray())
        {
            this.Settings = settings; 
        }

        public LocalizablePropertyDescriptor(PropertyDescriptor propDesc, string name, Attribute[] attributes)
            : base(name, attributes)
        { 
            _propDesc = propDesc;
        }

        /// <summary>
        /// componentType replaces the ComponentType reported by the wrapped descriptor;
        /// componentPropName is only stored and exposed through ComponentPropName.
        /// </summary>
        public LocalizablePropertyDescriptor(PropertyDescriptor propDesc, Type componentType,
                                string componentPropName, CommonSettings settings)
            : this(propDesc, settings)
        { 
            _componentType = componentType;
            _componentPropName = componentPropName;
        }

        public PropertyDescriptor PropDesc
        {
            get { return _propDesc; }
        }

        /// <summary>
        /// Lets the wrapper work on a proxy object: reads and writes reach whatever object
        /// GetPropertyOwner names, and other components pass through unchanged.
        /// </summary>
        private object UnwrapComponent(object component)
        {
            if (component is ICustomTypeDescriptor)
            {
                return ((ICustomTypeDescriptor)component).GetPropertyOwner(_propDesc);
            }
            return component;
        }

        public override bool CanResetValue(object component)
        {
            return _propDesc.CanResetValue(UnwrapComponent(component));
        }

        public override object GetValue(object component)
        {
            return _propDesc.GetValue(UnwrapComponent(component));
        }

        public override void ResetValue(object component)
        {
            _propDesc.ResetValue(UnwrapComponent(component));
        }

        public override void SetValue(object component, object value)
        {
            // When permission is denied, the method returns without an exception, so the caller
            // sees no error and the value stays as it was. The check text uses DisplayName, which
            // is the raw name under en-US.
            if (this.Settings != null && !this.Settings.CheckPermission("Изменение настройки " + this.DisplayName))
                return;
            var component1 = UnwrapComponent(component);
            _propDesc.SetValue(component1, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _propDesc.ShouldSerializeValue(UnwrapComponent(component));
        }

        public override Type ComponentType
        {
            get
            {
                return _componentType != null ?
                    _componentType : _propDesc.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get { return _propDesc.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _propDesc.PropertyType; }
        }

        public override string DisplayName
        {
            get
            {
                // Only the exact culture name en-US switches to the raw name; other English
                // cultures such as en-GB still get the wrapped display name.
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                    return _propDesc.Name;
                return _propDesc.DisplayName;
            }
        }

        public override bool SupportsChangeEvents
        {
            get { return _propDesc.SupportsChangeEvents; }
        }

        public override bool IsLocalizable
        {
            get { return _propDesc.IsLocalizable; }
        }

        public override TypeConverter Converter
        {
            get { return _propDesc.Converter; }
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            _propDesc.RemoveValueChanged(UnwrapComponent(component), handler);
        }

        public override object GetEditor(Type editorBaseType)
        {
            // The editor lookup here and the child properties below go to the wrapped descriptor
            // without unwrapping the instance.
            return _propDesc.GetEditor(editorBaseType);
        }

        public override PropertyDescriptorCollection GetChildProperties(object instance,
                                                                        Attribute[] filter)
        {
            return _propDesc.GetChildProperties(instance, filter);
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            _propDesc.AddValueChanged(UnwrapComponent(component), handler);
        }

        public override bool DesignTimeOnly
        {
            get { return _propDesc.DesignTimeOnly; }
        }

        public override string Name
        {
            get
            {
                return _propDesc.Name;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return _propDesc.IsBrowsable;
            }
        }

        public override string Description
        {
            get {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                    return "";
                return _propDesc.Description;
            }
        }

        public override string Category
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                    return "Parameters";
                return _propDesc.Category;
            }
        }

        public bool IsEditableCollection
        {
            get { return false; }
        }

        public System.Collections.ICollection Collection
        {
            get
            {
                // The wrapped descriptor's own collection is used first when it is not null.
                // Otherwise an enum property offers all its values from Enum.GetValues, and any
                // other type gets null.
                if (_propDesc != null && _propDesc is ICollectionProvider)
                {
                    var collection = (_propDesc as ICollectionProvider).Collection;
                    if (collection != null)
                        return collection;
                }

                if (PropertyType.IsEnum)
                {
                    var array = Enum.GetValues(PropertyType);
                    return array;
                }
                return null;
            }
        }

        public string ComponentPropName
        {
            get { return _componentPropName; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
