using System;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio.Library
{
    /// <summary>
    /// Shows an object in a property grid with its properties in the order of their display
    /// names (as PropDispNameTypeConverter does for nested objects); the values are the object's
    /// own.
    /// </summary>
    public class PropDispNameWrapper : CustomTypeDescriptor
    {
        private readonly object _object;

        public PropDispNameWrapper(object obj)
            : base(TypeDescriptor.GetProvider(obj).GetTypeDescriptor(obj))
        {
            _object = obj;
        }

        public object WrappedObject
        {
            get { return _object; }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = base.GetProperties(attributes);
            var sorted = properties.Cast<PropertyDescriptor>()
                .OrderBy(pd => DisplayNameAttributeHlp.GetName(pd), StringComparer.CurrentCulture)
                .ToArray();
            return new PropertyDescriptorCollection(sorted);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return _object;
        }
    }
}
