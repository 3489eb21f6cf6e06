using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Свойство показывается в редакторах, только пока логическое свойство того же объекта,
    /// названное в конструкторе, равно true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BrowsablePropertyAttribute : Attribute
    {
        private readonly string _property;

        public BrowsablePropertyAttribute(string property)
        {
            _property = property;
        }

        public string Property
        {
            get { return _property; }
        }

        /// <summary>
        /// Без наблюдаемого свойства элемент остается видимым.
        /// </summary>
        public bool IsBrowsable(object component)
        {
            PropertyInfo watchProperty = component.GetType().GetProperty(Property);
            return watchProperty == null || (bool) Convert.ChangeType(watchProperty.GetValue(component, null), typeof(bool));
        }

        public static PropertyDescriptorCollection FilterProperties(PropertyDescriptor[] propertyDescriptors, object component)
        {
            return new PropertyDescriptorCollection(FilterPropertiesList(propertyDescriptors, component).ToArray());
        }

        public static List<PropertyDescriptor> FilterPropertiesList(PropertyDescriptor[] propertyDescriptors, object component)
        {
            return propertyDescriptors.Where(pd =>
            {
                if (pd == null)
                    return false;
                var attr = (BrowsablePropertyAttribute) pd.Attributes[typeof(BrowsablePropertyAttribute)];
                return attr == null || attr.IsBrowsable(component);
            }).ToList();
        }
    }
}
