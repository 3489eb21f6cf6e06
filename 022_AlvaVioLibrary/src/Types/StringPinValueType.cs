/*
 * Pin value type for strings, with an empty string as the new value and a shared Instance.
 */
using System;

namespace AlvaVio.Library.Types
{
    public class StringPinValueType : PinValueType
    {
        public override string ToString()
        {
            return "Строковый";
        }

        public override object CreateNewValue()
        {
            return "";
        }

        public override Type SystemType
        {
            get { return typeof (string); }
        }

        public static readonly StringPinValueType Instance = new StringPinValueType();
    }
}
