/*
 * Three visibility states for a property, with Undefined as the default zero value.
 */
namespace AlvaVio.Library.Extensions
{
    public enum PropertyVisibility
    {
        Undefined,
        Visible,
        Invisible
    }
}
