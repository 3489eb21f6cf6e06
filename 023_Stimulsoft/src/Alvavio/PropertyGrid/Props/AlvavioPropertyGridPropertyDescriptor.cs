using System;
using System.ComponentModel;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// Descriptor of a grid row for one selected object: wraps the object's descriptor, which a
    /// merge swaps for the descriptor of the newly selected object.
    /// </summary>
    public class AlvavioPropertyGridPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor propertyDescriptor;

        public PropertyDescriptor PropertyDescriptor
        {
            get { return propertyDescriptor; }
            set { propertyDescriptor = value; }
        }

        /// <summary>
        /// The category the rows are grouped by: the one an AlvavioPropertyGridCategoryAttribute
        /// carries, else the descriptor's own.
        /// </summary>
        public string OriginalCategory
        {
            get
            {
                var attr = propertyDescriptor.Attributes[typeof(AlvavioPropertyGridCategoryAttribute)] as AlvavioPropertyGridCategoryAttribute;
                return attr != null ? attr.Category : propertyDescriptor.Category;
            }
        }

        public override string DisplayName { get { return propertyDescriptor.DisplayName; } }
        public override string Category { get { return propertyDescriptor.Category; } }
        public override string Description { get { return propertyDescriptor.Description; } }
        public override bool IsBrowsable { get { return propertyDescriptor.IsBrowsable; } }
        public override AttributeCollection Attributes { get { return propertyDescriptor.Attributes; } }
        public override TypeConverter Converter { get { return propertyDescriptor.Converter; } }
        public override Type ComponentType { get { return propertyDescriptor.ComponentType; } }
        public override bool IsReadOnly { get { return propertyDescriptor.IsReadOnly; } }
        public override Type PropertyType { get { return propertyDescriptor.PropertyType; } }
        public override bool CanResetValue(object component) { return propertyDescriptor.CanResetValue(component); }
        public override object GetValue(object component) { return propertyDescriptor.GetValue(component); }
        public override void ResetValue(object component) { propertyDescriptor.ResetValue(component); }
        public override void SetValue(object component, object value) { propertyDescriptor.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return propertyDescriptor.ShouldSerializeValue(component); }
        public override object GetEditor(Type editorBaseType) { return propertyDescriptor.GetEditor(editorBaseType); }

        public AlvavioPropertyGridPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
            this.propertyDescriptor = propertyDescriptor;
        }
    }
}
