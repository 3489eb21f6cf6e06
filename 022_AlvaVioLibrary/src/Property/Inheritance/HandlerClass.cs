/*
 * Keeps the last seen value of one property and passes each change to the owning CommonSettings
 * with both the new and the old value. Set parent and Descriptor before ValueChanged fires.
 */
using System; 
using System.ComponentModel;

namespace AlvaVio.Library.Property.Inheritance
{
    public class HandlerClass : IDisposable
    {
        public PropertyDescriptor Descriptor;
        public object OldValue;

        public CommonSettings parent = null;

        public void ValueChanged(object sender, EventArgs args)
        {
            var value = Descriptor.GetValue(sender);
            try
            {
                // A first change from null to a value type is not passed on, yet finally still
                // records it as OldValue, so later changes are passed on.
                if (OldValue == null && value != null)
                {
                    var type = value.GetType();
                    if (!type.IsClass)
                        return;
                }
                parent.ValueIsChanged(sender, Descriptor, value, OldValue);
            }
            finally
            {
                OldValue = value;
            }
        }

        public void Dispose()
        {
            parent = null;
            Descriptor = null;
            OldValue = null;
        }

        public override string ToString()
        {
            return parent + ":" + Descriptor.Name;
        }
    }
}
