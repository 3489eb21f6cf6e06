using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace AlvaVio.Library
{
    /// <summary>
    /// Converter of a [Flags] enum: the value is shown as the MyDisplayName names of its set flags
    /// separated by ", ", and such text is read back.
    /// </summary>
    public class LocalizedFlagsEnumConverter : TypeConverter
    {
        private readonly Type _enumType;

        public LocalizedFlagsEnumConverter()
        {
        }

        public LocalizedFlagsEnumConverter(Type enumType)
        {
            _enumType = enumType;
        }

        protected static string GetDisplayName(FieldInfo field, bool set)
        {
            var attr = (MyDisplayNameAttribute) Attribute.GetCustomAttribute(field, typeof(MyDisplayNameAttribute));
            if (attr == null)
                return set ? field.Name : null;
            return set ? attr.DisplayName : attr.UnsetDisplayName;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
                return GetText((Enum) value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected virtual string GetText(Enum value)
        {
            return LocalizedEnumConverter.GetDisplayValue(value);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            var enumType = _enumType ?? (context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : null);
            if (text == null || enumType == null)
                return base.ConvertFrom(context, culture, value);
            ulong bits = 0;
            foreach (var part in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var name = part.Trim();
                var found = LocalizedEnumConverter.GetValueByDisplayValue(enumType, name);
                if (found != null)
                {
                    bits |= Convert.ToUInt64(found, CultureInfo.InvariantCulture);
                    continue;
                }
                // The name of an unset flag (UnsetDisplayName) adds no bit.
                var unset = Array.Exists(enumType.GetFields(BindingFlags.Public | BindingFlags.Static),
                    field => GetDisplayName(field, false) == name);
                if (!unset)
                    throw new FormatException("'" + name + "' is not a value of " + enumType.Name);
            }
            return Enum.ToObject(enumType, bits);
        }
    }

    /// <summary>
    /// Flags whose MyDisplayName has UnsetDisplayName are always shown: by their name when set and
    /// by UnsetDisplayName when not ("Активно, Неквитировано").
    /// </summary>
    public class TwoStateLocalizedFlagsEnumConverter : LocalizedFlagsEnumConverter
    {
        public TwoStateLocalizedFlagsEnumConverter()
        {
        }

        public TwoStateLocalizedFlagsEnumConverter(Type enumType)
            : base(enumType)
        {
        }

        protected override string GetText(Enum value)
        {
            var bits = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            var names = new List<string>();
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var flag = Convert.ToUInt64(field.GetValue(null), CultureInfo.InvariantCulture);
                if (flag == 0)
                    continue;
                var set = (bits & flag) == flag;
                var name = GetDisplayName(field, set);
                if (name != null)
                    names.Add(name);
            }
            return string.Join(", ", names);
        }
    }
}
