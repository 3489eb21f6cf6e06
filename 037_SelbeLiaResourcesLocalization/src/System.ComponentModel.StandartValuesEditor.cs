/*
 * Converts enum values to and from display text for editors that use a TypeConverter, taking the
 * text from each field's DisplayAttribute name. The enum type comes from the constructor or, if
 * none was given, from the context's property descriptor. GetStandardValues builds the list of
 * choices once, drops fields marked Browsable(false), and caches it in _values. ConvertTo goes
 * through GetDisplayValue, while ConvertFrom first tries GetValueByDisplayValue and then falls
 * back to Enum.Parse on the member name. A Display name of the form "culture,text" is used only
 * when the current UI culture name equals the part before the comma.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace SelbeLia.Resources.Localization
{
    public class SelbeLiaLocalizedResourcesEnumConverter : TypeConverter
    {
        private readonly Type _enumType;
        /// <summary>
        /// Filled on the first GetStandardValues call and then reused by this instance, so a later
        /// change of the context's property type is not picked up.
        /// </summary>
        protected StandardValuesCollection _values;

        /// <summary>
        /// With _enumType left null, every lookup reads context.PropertyDescriptor.PropertyType, so
        /// the context must then be non-null.
        /// </summary>
        public SelbeLiaLocalizedResourcesEnumConverter()
        { 
        }

        public SelbeLiaLocalizedResourcesEnumConverter(Type enumType)
        {
            this._enumType = enumType;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_values == null)
            {
                Array valuesEnu = Enum.GetValues(_enumType == null ? context.PropertyDescriptor.PropertyType : _enumType);
                List<object> values = new List<object>();
                foreach (object item in valuesEnu)
                {
                    // Only the first BrowsableAttribute found on the value's field is consulted.
                    object[] attr = item.GetType().GetField(item.ToString()).GetCustomAttributes(typeof(BrowsableAttribute), true);
                    // A field with no Browsable attribute is listed; only Browsable(false) removes
                    // a value from the choices.
                    if (attr == null || attr.Length < 1)
                    {
                        values.Add(item);
                    }
                    else if (((BrowsableAttribute)attr[0]).Browsable)
                    {
                        values.Add(item);
                    }
                }
                _values = new StandardValuesCollection(values);
            }
            return _values;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Возвращает, является ли объект допустимым для этого типа. 
        /// </summary>
        /// <param name="context">Интерфейс, предоставляющий дополнительные сведения о типизируемом объекте. Объект может быть пустым, если дополнительные сведения об объекте недоступны. </param>
        /// <param name="value">Объект проверки. </param>
        /// <returns>Всегда true.</returns>
        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return true;
        }

        /// <summary>
        /// True here means editors offer only the listed values rather than free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return null;
            }

            if (destinationType == typeof(string))
            {
                // The type argument is not used by GetDisplayValue; the value's own runtime type
                // decides which field is read.
                return GetDisplayValue(value.GetType(), value);
            }
            // Any destination other than string gives null, in line with CanConvertTo, which
            // reports only string.
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is string)
            {
                // Display texts are tried before member names. When no text matches, Enum.Parse
                // accepts the member name and throws ArgumentException for unknown text.
                object res = GetValueByDisplayValue(_enumType == null ? context.PropertyDescriptor.PropertyType : _enumType, value.ToString());
                if (res != null)
                {
                    return res;
                }

                return Enum.Parse(_enumType == null ? context.PropertyDescriptor.PropertyType : _enumType, value.ToString());
            }
            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Получить все отображаемые значения
        /// </summary>
        public static List<string> GetDisplayValues(Type enumType)
        {
            // Lists texts for every defined value in Enum.GetValues order, including values hidden
            // from GetStandardValues by Browsable(false).
            List<string> result = new List<string>();
            foreach (object val in Enum.GetValues(enumType))
            {
                result.Add(GetDisplayValue(val));
            }
            return result;
        }

        public static string GetDisplayValue(Type enumType, object value)
        {
            return GetDisplayValue(value);
        }


        public static string GetDisplayValue(object value)
        {
            // A combined flags value or an undefined number has no field of that name, so its
            // ToString text is returned unchanged.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi == null)
            {
                return value.ToString();
            }
            object[] attributes = fi.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), true);
            string val = (attributes != null && attributes.Length > 0) ? ((System.ComponentModel.DataAnnotations.DisplayAttribute)(attributes[0])).GetName() : value.ToString();
            if (attributes != null && attributes.Length > 0)
            {
                // Example: Name "ru-RU,Красный" on Red gives "Красный" under ru-RU and "Red" under
                // any other UI culture. A name without a comma is returned as written, and text
                // after a second comma is dropped.
                string[] propertys = val.Split(',');
                if (propertys.Length == 1)
                {
                    return propertys[0];
                }
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == propertys[0])
                {
                    return propertys[1];
                }
                else
                {
                    return value.ToString();
                }
            }
            return val;
        }

        public static object GetValueByDisplayValue(Type enumType, string name)
        {
            // GetFields also returns the enum's instance value field, but it carries no
            // DisplayAttribute and so never matches.
            foreach (System.Reflection.FieldInfo item in enumType.GetFields())
            {
                object[] attributes = item.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), true);
                if (attributes != null && attributes.Length >= 1)
                {
                    string val = ((System.ComponentModel.DataAnnotations.DisplayAttribute)(attributes[0])).GetName();
                    string tmp = "";
                    string[] propertys = val.Split(',');
                    if (propertys.Length == 1)
                    {
                        tmp = propertys[0];
                    }
                    else
                    {
                        // A field whose Display culture differs from the current UI culture is
                        // skipped, and the search goes on with the fields after it.
                        // Its member name is left to the Enum.Parse fallback in ConvertFrom.
                        if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == propertys[0])
                        {
                            tmp = propertys[1];
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // The comparison is case-sensitive, and the first matching field in GetFields
                    // order wins. Null means no match, which ConvertFrom takes as the signal to
                    // try Enum.Parse.
                    if (tmp == name)
                    {
                        return item.GetValue(null);
                    }
                }
            }
            return null;
        }
    }
}
