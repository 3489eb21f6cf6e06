/*
 * Turns enum values into display text and binds an enum's values to a Windows Forms list control.
 * The text comes from a DisplayNameAttribute on the enum field when present, else from the value's
 * own name.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

#endregion

#pragma warning disable 1591

namespace AlvaVio.Library
{
    /// <summary>
    /// Класс вcпомогательных функций для осуществления связывания.
    /// </summary>
    public class BindingUtils
    {
        #region Nested type: EnumValue

        private class EnumValue
        {
            private string _name;
            private object _value;

            public EnumValue(string name, object value)
            {
                _name = name;
                _value = value;
            }

            #region Свойства.

            public string Name
            {
                get { return _name; }
            }

            public object Value
            {
                get { return _value; }
            }

            #endregion
        }

        #endregion

        public static string GetEnumDisplayValue(Type enumType, object value)
        {
            // ToString gives the member name for a defined value; a combined-flags or undefined
            // value has no such field, so its plain ToString text is returned.
            var fieldInfo = enumType.GetField(value.ToString());
            if (fieldInfo == null)
                return value.ToString();
            var attrs = fieldInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            return attrs == null || attrs.Length < 1 ? value.ToString() : ((DisplayNameAttribute) attrs[0]).DisplayName;
        }

        public static void BindEnumToListControl(Type enumType, System.Windows.Forms.ListControl control)
        {
            var items = new ArrayList();
            foreach (var value in Enum.GetValues(enumType))
            {
                var name = GetEnumDisplayValue(enumType, value);
                // Values are added in Enum.GetValues order, each paired with its display text.
                items.Add(new EnumValue(name, value));
            }

            control.DataSource = items;
            control.DisplayMember = "Name";
            // DisplayMember and ValueMember name EnumValue's Name and Value properties, so the
            // control shows the text and SelectedValue yields the boxed enum value.
            control.ValueMember = "Value";
        }
    }
}
