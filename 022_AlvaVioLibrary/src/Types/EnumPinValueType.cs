/*
 * Pin value type backed by a compiled enum type. Its grid column is a combo box listing every
 * member, and new values default to the first member.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlvaVio.Library.Types
{
    public class EnumPinValueType : PinValueType
    {
        private readonly Type _type;

        public EnumPinValueType(Type type)
        {
            _type = type;
        }

        public override string ToString()
        {
            return "Перечисление";
        }

        public override DataGridColumnStyle CreateDataGridColumn()
        {
            var values = new ArrayList();

            // Enum.GetValues throws ArgumentException if _type is not an enum.
            foreach (var value in Enum.GetValues(_type))
            {
                string name;
                TypeConverter converter = TypeDescriptor.GetConverter(_type);
                // Uses the type's converter text when it can produce a string, so
                // converter-provided names appear in the list; otherwise it uses the declared
                // member name.
                if(converter != null && converter.CanConvertTo(typeof(string)))
                {
                    name = (string)converter.ConvertTo(value, typeof(string));
                }
                else
                {
                    name = Enum.GetName(_type, value);
                }
                values.Add(new EnumValue(name, value));
            }

            return new DataGridComboBoxColumn(values, "Name", "Value");
        }

        public override object CreateNewValue()
        {
            // Enum.GetValues orders members by their underlying value, so this is the member with
            // the lowest value.
            return CollectionUtils.GetFirstElem(Enum.GetValues(_type));
        }

        public override Type SystemType
        {
            get { return _type; }
        }

        public override bool IsAnalog
        {
            get
            {
                return true;
            }
        }
    }
}
