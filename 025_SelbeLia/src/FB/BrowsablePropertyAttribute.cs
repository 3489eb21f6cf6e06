/*
 * Shows or hides a property depending on another property of the same object: the attribute stores
 * the name of that controlling property, and its current value is converted to bool.
 * FilterProperties applies this to a whole set of property descriptors for a component, and
 * IsBrowsable answers the same question for one attribute and one object.
 */
using System.ComponentModel;
using System.Reflection;
using System;

namespace FB
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BrowsablePropertyAttribute : Attribute
    {
        string _property;
        public BrowsablePropertyAttribute(string property)
        {
            _property = property;
        }
        public string Property { get { return _property; } }

        public static PropertyDescriptorCollection FilterProperties(PropertyDescriptor[] propertyDescriptors, object component)
        {
            // The collection is built from a copy of the array, so removing descriptors from it
            // leaves the caller's array unchanged.
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection((PropertyDescriptor[])propertyDescriptors.Clone());
            foreach (PropertyDescriptor dp in propertyDescriptors)
            {
                if(dp != null) {
                    PropertyInfo property = dp.ComponentType.GetProperty(dp.Name);
                    BrowsablePropertyAttribute browsableAttr = (BrowsablePropertyAttribute)Attribute.GetCustomAttribute(property, typeof(BrowsablePropertyAttribute));
                    // A descriptor whose property has no such attribute stays in the collection.
                    if (browsableAttr != null)
                    {
                        PropertyInfo watchProperty = dp.ComponentType.GetProperty(browsableAttr.Property);
                        // Convert.ChangeType turns the controlling value into a bool, so an int 0
                        // hides the property and a string "True" keeps it.
                        bool isBrowsable = (bool)Convert.ChangeType(watchProperty.GetValue(component, null), typeof(bool));
                        if (!isBrowsable)
                        {
                            collection.Remove(dp);
                        }
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Функция определяет, что элемент (настройка канала) должен отображаться в визуальном редакторе
        /// </summary>
        /// <param name="o">Объект, в котором используется атрибут BrowsablePropertyAttribute</param>
        /// <returns>Признак, что элемент (настройка канала) должен отображаться в визуальном редакторе</returns>
        public bool IsBrowsable(object o)
        {
            PropertyInfo watchProperty = o.GetType().GetProperty(Property);
            // When the object has no property with the stored name, the element counts as
            // browsable.
            bool isBrowsable = watchProperty == null || (bool)Convert.ChangeType(watchProperty.GetValue(o, null), typeof(bool));
            if (!isBrowsable)
            {
                return false;
            }
            return true;
        }
    }
}
