/*
 * Pin value type for doubles: new values start at 0.0, it reports itself analog, and the shared
 * Instance is used instead of new objects.
 */
using System;

namespace AlvaVio.Library.Types
{
    public class AnalogPinValueType : PinValueType
    {
        public override string ToString()
        {
            return "Аналоговый";
        }

        public override object CreateNewValue()
        {
            return 0.0;
        }

        public override Type SystemType
        {
            get { return typeof (double); }
        }

        public override bool IsAnalog
        {
            get
            {
                return true;
            }
        }

        public static readonly AnalogPinValueType Instance = new AnalogPinValueType();
    }
}
