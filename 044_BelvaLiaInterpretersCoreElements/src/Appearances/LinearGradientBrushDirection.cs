namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    /// <summary>
    /// The values 0–3 are edges, 4–7 are corners, 8 is Linear and 9 gives the start and end points as coordinates.
    /// </summary>
    public enum LinearGradientBrushDirection
    {
        Top = 0,
        Left = 1,
        Bottom = 2,
        Right = 3,

        TopLeft     =   4,
        TopRight    =   5,
        BottomLeft  =   6,
        BottomRight =   7,

        Linear = 8,

        Coordinates = 9,
    }
}
