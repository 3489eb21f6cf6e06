namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    /// <summary>
    /// The values 0–3 are edges, 4–7 are corners, and 8 is Linear.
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
    }
}
