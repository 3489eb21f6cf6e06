/*
 * Resolves a display name for a property, field, property descriptor or type. Each overload
 * returns the DisplayName of an attached DisplayNameAttribute when one is found and its text is
 * not empty by Utils.IsEmpty. Otherwise it falls back to the member's own name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace AlvaVio.Library
{
	/// <summary>
	/// Извлекает описания для объектов
	/// </summary>
	public class DisplayNameAttributeHlp
	{
		public static string GetName(PropertyInfo propInfo)
		{
			var attr = (DisplayNameAttribute) AttributeHlp.FindSingleAttribute(propInfo, typeof(DisplayNameAttribute));
			if (attr != null && !Utils.IsEmpty(attr.DisplayName))
			{
				return attr.DisplayName;
			}
			
			return propInfo.Name;
		}
		
		public static string GetName(FieldInfo fieldInfo)
		{
			// GetCustomAttributes with inherit true also looks at inherited attributes. Only the
			// first result is used, and the as-cast yields null when nothing matches.
			var attr = CollectionUtils.GetFirstElem(fieldInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true)) as DisplayNameAttribute;
			if (attr != null && !Utils.IsEmpty(attr.DisplayName))
			{
				return attr.DisplayName;
			}
			
			return fieldInfo.Name;
		}

		public static string GetName(PropertyDescriptor propDesc)
		{
			var attr = propDesc.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
			if (attr != null && !Utils.IsEmpty(attr.DisplayName))
			{
				return attr.DisplayName;
			}
			
			return StringUtils.GetZeroTerminated(propDesc.DisplayName);
		}
		
		public static string GetName(Type type)
		{
			var attr = CollectionUtils.GetFirstElem(type.GetCustomAttributes(typeof(DisplayNameAttribute), true)) as DisplayNameAttribute;
			if (attr != null && !Utils.IsEmpty(attr.DisplayName))
			{
				return attr.DisplayName;
			}
			
			return type.Name; 
		}
	}
}
