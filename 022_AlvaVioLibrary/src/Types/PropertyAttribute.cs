/*
 * Class-level attribute that attaches named values to a type, with lookups by name or by the
 * value's exact runtime type.
 */
using System;

namespace AlvaVio.Library.Types
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
        public readonly string Name;
        public readonly object Value;

        /// <summary>
        /// Returns the first attribute whose Name matches, in the order
        /// Attribute.GetCustomAttributes gives; if none matches it throws a plain Exception.
        /// </summary>
        public static object GetValueBy(string propName, Type classType)
        {
            var attrs = Attribute.GetCustomAttributes(classType, typeof(PropertyAttribute));
            foreach(PropertyAttribute attr in attrs)
            {
                if(attr.Name == propName)
                {
                    return attr.Value;
                }
            }
            throw new Exception(string.Format("Can't find property with name '{0}' from type '{1}'", propName, classType));
        }

        public static T GetValueBy<T>( string propName, Type classType )
        {
            // A stored value of another type makes the cast throw InvalidCastException.
            return (T)GetValueBy(propName, classType);
        }

		public static T GetValueByValueType<T>(Type classType)
		{
			var attrs = Attribute.GetCustomAttributes(classType, typeof(PropertyAttribute));
			foreach (PropertyAttribute attr in attrs)
			{
				// The runtime type must equal T exactly, so a value of a derived type does not
				// match.
				if (attr.Value.GetType() == typeof(T))
				{
					return (T) attr.Value;
				}
			}
			throw new Exception(string.Format("Can't find property with value type '{0}' from type '{1}'", typeof(T), classType));
		}

        public PropertyAttribute(string propName, object propValue)
        {
            Name = propName;
            Value = propValue;
        }
    }
}
