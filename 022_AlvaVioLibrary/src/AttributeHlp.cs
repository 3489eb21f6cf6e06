/*
 * Reads attribute values from properties and filters component properties for display. The
 * GetAttribute family accepts either a PropertyDescriptor or a reflected PropertyInfo and returns
 * null, or a fixed default, for anything else. FilterProperties and FilterPropertiesList fetch
 * properties through TypeDescriptor and let ReadOnlyPropertyAttribute.CheckProperties see the full
 * set first. They then hand that set to BrowsablePropertyAttribute for filtering.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using AlvaVio.Library.Attributes;

#endregion

#pragma warning disable 1591

namespace AlvaVio.Library
{
    /// <summary>
    /// Вспомогательные классы для работы с атрибутами свойств.
    /// </summary>
    public static class AttributeHlp
    {
        /// <summary>
        /// Extension on any member: returns the first attribute of the given type, inherited ones
        /// included, or null when there is none.
        /// </summary>
        public static object FindSingleAttribute(this MemberInfo propertyInfo,
            Type attributeType)
        {
            var atts = propertyInfo.GetCustomAttributes(attributeType, true);
            return atts != null && atts.Length > 0 ? atts[0] : null;
        }

        public static PropertyDescriptorCollection FilterProperties(object component, Attribute[] attributes)
        {
            // The attributes array filters TypeDescriptor's result, and true skips any custom type
            // descriptor of the component.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(component, attributes, true);
            var propList = props.Cast<PropertyDescriptor>().ToArray();
            // The read-only check runs on the full list before browsable filtering, the same order
            // in both methods.
            ReadOnlyPropertyAttribute.CheckProperties(propList, component);
            return BrowsablePropertyAttribute.FilterProperties(propList, component);
        }

        public static List<PropertyDescriptor> FilterPropertiesList(object component, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(component, attributes, true);
            var propList = props.Cast<PropertyDescriptor>().ToArray();
            ReadOnlyPropertyAttribute.CheckProperties(propList, component);
            return BrowsablePropertyAttribute.FilterPropertiesList(propList, component);
        }

        /// <summary>
        ///     Получить атрибут объекта.
        /// </summary>
        /// <typeparam name="T">Тип нужного атрибута.</typeparam>
        /// <param name="descriptor">Объект с атрибутами.</param>
        /// <returns>Атрибут объекта.</returns>
        public static T GetAttribute<T>(object descriptor) where T : class
        {
            var propDesc = descriptor as PropertyDescriptor;
            if (propDesc != null)
                return propDesc.Attributes[typeof(T)] as T;

            var propInfo = descriptor as PropertyInfo;
            if (propInfo != null)
            {
                // Reflection path: returns the first attribute assignable to T, inherited ones
                // included.
                var attributes = propInfo.GetCustomAttributes(typeof(T), true);
                foreach (var attribute in attributes)
                {
                    var attributeT = attribute as T;
                    if (attributeT != null)
                        return attributeT;
                }
            }
            // Any other descriptor type, null included, yields null.
            return null;
        }

        /// <summary>
        ///     Получить атрибут <see cref="DisplayNameAttribute" />.
        /// </summary>
        /// <param name="descriptor">Объект с атрибутами.</param>
        /// <returns>Строковое значение атрибута.</returns>
        public static string GetDisplayNameAttributeValue(object descriptor)
        {
            var displayName = GetAttribute<DisplayNameAttribute>(descriptor);
            return displayName != null ? displayName.DisplayName : null;
        }

        /// <summary>
        /// Получить атрибут <see cref="DescriptionAttribute" />.
        /// </summary>
        /// <param name="descriptor">Объект с атрибутами.</param>
        /// <returns>Строковое значение атрибута.</returns>
        public static string GetDescriptionAttributeValue(object descriptor)
        {
            var description = GetAttribute<DescriptionAttribute>(descriptor);
            return description != null ? description.Description : null;
        }

        /// <summary>
        ///     Получить атрибут <see cref="BrowsableAttribute" />.
        /// </summary>
        /// <param name="descriptor">Объект с атрибутами.</param>
        /// <returns>Значение атрибута.</returns>
        public static bool GetBrowsableAttributeValue(object descriptor)
        {
            var browsable = GetAttribute<BrowsableAttribute>(descriptor);
            // A missing attribute counts as browsable, so only an explicit Browsable(false) hides
            // a member.
            return browsable == null || browsable.Browsable;
        }

        /// <summary>
        ///     Получить атрибут <see cref="ReadOnlyAttribute" />.
        /// </summary>
        /// <param name="descriptor">Объект с атрибутами.</param>
        /// <returns>Значение атрибута.</returns>
        public static bool GetReadOnlyAttributeValue(object descriptor)
        {
            var browsable = GetAttribute<ReadOnlyAttribute>(descriptor);
            // A missing attribute counts as writable.
            return browsable == null ? false : browsable.IsReadOnly;
        }
    }
}
