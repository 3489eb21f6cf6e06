using System;
using System.ComponentModel;

namespace AlvaVio.Library
{
    /// <summary>
    /// Описатель свойства, передающий все обращения обернутому описателю Property;
    /// имя, тип компонента и атрибуты задаются свои.
    /// </summary>
    public class PropertyDescriptorWrapper : PropertyDescriptor
    {
        private readonly PropertyDescriptor _property;
        private readonly Type _componentType;

        public PropertyDescriptorWrapper(PropertyDescriptor property, string name, Type componentType, Attribute[] attributes)
            : base(name, attributes)
        {
            _property = property;
            _componentType = componentType;
        }

        public PropertyDescriptor Property
        {
            get { return _property; }
        }

        public override Type ComponentType
        {
            get { return _componentType; }
        }

        public override bool IsReadOnly
        {
            get { return _property.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _property.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return _property.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return _property.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            _property.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            _property.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _property.ShouldSerializeValue(component);
        }
    }
}
