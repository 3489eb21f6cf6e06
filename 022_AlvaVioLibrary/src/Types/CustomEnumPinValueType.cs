/*
 * Pin value type for an enumeration defined at run time by names and optional int values. It is
 * shown in a grid as a combo-box column and formats values back to names.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AlvaVio.Library.Types
{
    public class CustomEnumPinValueType : PinValueType
    {
        private readonly string _name = "Перечисление";
        private readonly ArrayList _enumValues = new ArrayList();

        public CustomEnumPinValueType(int[] values, string[] names, string name)
        {
            // Falls back to the default display name when Utils.IsEmpty reports the name as empty.
            if(!Utils.IsEmpty(name))
            {
                _name = name;
            }
            for(int i = 0; i < names.Length; i++)
            {
                // With values null or empty, names {"A","B"} become A=0 and B=1; otherwise
                // names[i] pairs with values[i], so values must be at least as long as names.
                int v = values != null && values.Length != 0? values[i] : i;
                _enumValues.Add(new EnumValue(names[i], v));
            }
        }

        /// <summary>
        /// A linear search that returns the first matching name, or the plain number, so 7 with no
        /// match gives "7".
        /// </summary>
        public string GetValueName(int value)
        {
            foreach(EnumValue enumValue in _enumValues)
            {
                if((int)enumValue.Value == value)
                {
                    return enumValue.Name;
                }
            }
            return value.ToString();
        }

        public override string ToString()
        {
            return _name;
        }

        public override DataGridColumnStyle CreateDataGridColumn()
        {
            // Passes the value list together with the member names Name and Value.
            return new DataGridComboBoxColumn(_enumValues, "Name", "Value");
        }

        public override object CreateNewValue()
        {
            // The default is the first listed value, or 0 when there are no names.
            if(_enumValues.Count != 0)
            {
                return ((EnumValue)_enumValues[0]).Value;
            }
            return 0;
        }

        public override Type SystemType
        {
            get { return typeof (int); }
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
