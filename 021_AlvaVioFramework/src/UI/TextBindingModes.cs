/*
 * Two text modes, Property and Binding; Property is the zero default.
 */
namespace AlvaVio.Framework.UI
{
    public enum TextBindingModes
    {
        Property,
        Binding,
    }
}
