/*
 * Pin value type for DateTime values, reported as analog; new values are default(DateTime), that
 * is DateTime.MinValue with Kind Unspecified.
 */
using System;

namespace AlvaVio.Library.Types
{
    public class DateTimePinValueType : PinValueType
    {
        public override string ToString()
        {
            return "Время";
        }

        public override object CreateNewValue()
        {
            return new DateTime();
        }

        public override Type SystemType
        {
            get { return typeof (DateTime); }
        }

        public override bool IsAnalog
        {
            get
            {
                return true;
            }
        }

        public static readonly DateTimePinValueType Instance = new DateTimePinValueType();
    }
}
