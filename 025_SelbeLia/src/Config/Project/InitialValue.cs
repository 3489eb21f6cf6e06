/*
 * Pairs a pin identifier with its initial value. InitialValue holds the live object, while
 * PersistInitialValue keeps only its ToString text for saving, so the type is lost and has to be
 * restored by converting on load.
 */
using SelbeLia.Hlp;

namespace SelbeLia.Config.Project
{
    public class InitialValue
    {
        public PinIDInItem Item;
        public object Value;

        public InitialValue()
        {
        }

        public InitialValue(PinIDInItem item, object value)
        {
            
            Item = item;
            Value = value;
        }
    }

    public class PersistInitialValue
    {
        public PinIDInItem Item;
        public string Value;

        public PersistInitialValue()
        {
        }

        public PersistInitialValue(PinIDInItem item, object value)
        {

            Item = item;
            Value = value.ToString();
        }
    }
}
