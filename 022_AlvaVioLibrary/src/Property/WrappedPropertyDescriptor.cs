using System;
using System.ComponentModel;

namespace AlvaVio.Library.Property
{
    /// <summary>
    /// Дескриптор, который показывает свойство PropDesc под другим именем и атрибутами,
    /// а чтение и запись передает ему
    /// </summary>
    public class WrappedPropertyDescriptor : PropertyDescriptor
    {
        public readonly PropertyDescriptor PropDesc;

        public WrappedPropertyDescriptor(PropertyDescriptor pd, string name, Attribute[] attributes)
            : base(name, attributes)
        {
            PropDesc = pd;
        }

        public override Type ComponentType { get { return PropDesc.ComponentType; } }
        public override bool IsReadOnly { get { return PropDesc.IsReadOnly; } }
        public override Type PropertyType { get { return PropDesc.PropertyType; } }
        public override string DisplayName { get { return PropDesc.DisplayName; } }
        public override TypeConverter Converter { get { return PropDesc.Converter; } }
        public override bool CanResetValue(object component) { return PropDesc.CanResetValue(component); }
        public override object GetValue(object component) { return PropDesc.GetValue(component); }
        public override void ResetValue(object component) { PropDesc.ResetValue(component); }
        public override void SetValue(object component, object value) { PropDesc.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return PropDesc.ShouldSerializeValue(component); }
        public override object GetEditor(Type editorBaseType) { return PropDesc.GetEditor(editorBaseType); }
    }
}
