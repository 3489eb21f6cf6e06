/*
 * Two values, Intersect and Full; Intersect is the default zero value.
 */
namespace AlvaVio.Framework.UI.Adorners
{
    public enum RubberSelectType
    {
        Intersect,
        Full,
    }
}
