/*
 * Provides a PropertyDescriptor base with fixed component and property types and an optional
 * display name, leaving GetValue and SetValue to subclasses. A DefaultValueAttribute in the
 * descriptor's attributes drives reset support, and ReadOnlyAttribute.Yes drives read-only state.
 */
#region

using System;
using System.ComponentModel;

#endregion

#pragma warning disable 1591

namespace AlvaVio.Library
{
    [Serializable]
    public abstract class BasePropertyDescriptor : PropertyDescriptor
    {
        private Type _componentType;
        private Type _propertyType;
        private string _displayName;

        /// <summary>
        /// Chains to the full constructor with an empty attribute array and no display name.
        /// </summary>
        public BasePropertyDescriptor(Type componentType, string name, Type propertyType) : this(componentType,
            name,
            propertyType,
            new Attribute
            [0])
        {
        }

        public BasePropertyDescriptor(Type componentType, string name, Type propertyType, params Attribute[] attributes) : this(
            componentType,
            name,
            propertyType,
            attributes, null)
        {
        }

        public BasePropertyDescriptor(Type componentType, string name, Type propertyType, Attribute[] attributes,
            string displayName) : base(name, attributes)
        {
            _componentType = componentType;
            _propertyType = propertyType;
            _displayName = displayName;
        }

        public override bool CanResetValue(object component)
        {
            var attribute =
                (DefaultValueAttribute) Attributes[typeof (DefaultValueAttribute)];
            if (attribute == null)
                return false;
            // Reset is offered only when the current value differs from the default: with default
            // 0, value 5 gives true and value 0 gives false.
            return !object.Equals(attribute.Value, GetValue(component));
        }

        public override void ResetValue(object component)
        {
            var attribute =
                (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            if (attribute != null)
                SetValue(component, attribute.Value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always false, whatever the component's value.
            return false;
        }

        #region Свойства

        public override Type ComponentType
        {
            get { return _componentType; }
        }

        public override bool IsReadOnly
        {
            // Only an attribute matching ReadOnlyAttribute.Yes makes the property read-only; an
            // absent attribute means writable.
            get { return Attributes.Contains(ReadOnlyAttribute.Yes); }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        public override string DisplayName
        {
            // A null display name falls back to the base rule, which uses a DisplayNameAttribute
            // or else the property name.
            get { return _displayName ?? base.DisplayName; }
        }

        #endregion
    }
}
