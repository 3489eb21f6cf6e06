/*
 * Ten placement values: None (explicitly zero), Stretch, then inner and outer variants for each
 * side.
 */
namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
    public enum Placement
    {
        None = 0,
        Stretch,
        TopInner, 
        RightInner,
        BottomInner,
        LeftInner,
        TopOuter,
        RightOuter,
        BottomOuter,
        LeftOuter
    }
}
