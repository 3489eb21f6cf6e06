/*
 * Three modes, Select, Rubber and Scale; Select is the zero default.
 */
namespace AlvaVio.Framework.UI.Controls
{
    public enum MiniMapMode
    {
        Select,
        Rubber,
        Scale
    }
}
