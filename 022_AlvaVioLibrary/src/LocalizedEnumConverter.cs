using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace AlvaVio.Library
{
    /// <summary>
    /// Преобразователь перечисления, показывающий его значения по MyDisplayName
    /// (без атрибута - по имени члена). Значение флагов показывается именами флагов через запятую.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type)
        {
        }

        public static string GetDisplayValue(Type enumType, object value)
        {
            if (value == null)
                return "";
            if (!enumType.IsEnum)
                return value.ToString();
            if (!(value is Enum))
                value = Enum.ToObject(enumType, value);
            var field = enumType.GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field != null)
                return GetDisplayName(field);
            if (enumType.IsDefined(typeof(FlagsAttribute), false))
            {
                // Составное значение флагов: имена всех установленных флагов
                var bits = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                var names = new List<string>();
                foreach (var flag in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var flagBits = Convert.ToUInt64(flag.GetValue(null), CultureInfo.InvariantCulture);
                    if (flagBits != 0 && (bits & flagBits) == flagBits)
                        names.Add(GetDisplayName(flag));
                }
                if (names.Count > 0)
                    return string.Join(", ", names);
            }
            return value.ToString();
        }

        public static string GetDisplayValue(object value)
        {
            if (value == null)
                return "";
            return GetDisplayValue(value.GetType(), value);
        }

        private static string GetDisplayName(FieldInfo field)
        {
            var attr = (MyDisplayNameAttribute) Attribute.GetCustomAttribute(field, typeof(MyDisplayNameAttribute));
            return attr != null ? attr.DisplayName : field.Name;
        }

        /// <summary>
        /// Значение перечисления по отображаемому имени или по имени члена; null, если нет такого.
        /// </summary>
        public static object GetValueByDisplayValue(Type enumType, string displayValue)
        {
            foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                if (GetDisplayName(field) == displayValue || field.Name == displayValue)
                    return field.GetValue(null);
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return GetDisplayValue(EnumType, value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                var result = GetValueByDisplayValue(EnumType, text);
                if (result != null)
                    return result;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// LocalizedEnumConverter для перечисления T, для атрибута TypeConverter.
    /// </summary>
    public class LocalizedEnumConverter<T> : LocalizedEnumConverter
    {
        public LocalizedEnumConverter()
            : base(typeof(T))
        {
        }
    }
}
