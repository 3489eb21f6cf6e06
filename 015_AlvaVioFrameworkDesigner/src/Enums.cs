/*
 * Horizontal and vertical alignment choices; None comes first, so it is each enum's default value.
 */
namespace AlvaVio.Framework.Designer
{
    public enum HorizontalAlign
    {
        None,
        Center,
        CenterRight,
        CenterLeft
    }

    public enum VerticalAlign
    {
        None,
        Center,
        CenterTop,
        CenterBottom
    }
}
