/*
 * Supplies one pin's property value; may set isReadOnly through ref.
 */
namespace FB.TreeStruct.Properties
{
    public interface IPinPropertyValueProvider
    {
        object GetPinPropertyValue(PropertyInstance prop, int pinID, ref bool isReadOnly);
    }
}
