using System;
using System.ComponentModel;
using System.Reflection;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Свойство доступно только для чтения, пока логическое свойство того же объекта,
    /// названное в конструкторе, равно true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyPropertyAttribute : Attribute
    {
        private readonly string _property;

        public ReadOnlyPropertyAttribute(string property)
        {
            _property = property;
        }

        public string Property
        {
            get { return _property; }
        }

        public bool IsReadOnly(object component)
        {
            PropertyInfo watchProperty = component.GetType().GetProperty(Property);
            return watchProperty != null && (bool) Convert.ChangeType(watchProperty.GetValue(component, null), typeof(bool));
        }

        /// <summary>
        /// Заменяет в массиве описатели свойств, которые сейчас только для чтения, на описатели
        /// с IsReadOnly = true.
        /// </summary>
        public static void CheckProperties(PropertyDescriptor[] propertyDescriptors, object component)
        {
            for (int i = 0; i < propertyDescriptors.Length; i++)
            {
                var pd = propertyDescriptors[i];
                if (pd == null || pd.IsReadOnly)
                    continue;
                var attr = (ReadOnlyPropertyAttribute) pd.Attributes[typeof(ReadOnlyPropertyAttribute)];
                if (attr != null && attr.IsReadOnly(component))
                    propertyDescriptors[i] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, ReadOnlyAttribute.Yes);
            }
        }
    }
}
