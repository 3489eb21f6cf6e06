/*
 * Lets a type accept a data object dropped onto one property, returning a bool.
 */
using System.ComponentModel;


namespace SelbeLia.Interfaces
{
    public interface ISupportPropertyDrop
    {
        bool Drop(PropertyDescriptor property, object dataObject);
    }
}
