namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Select picks items, while RubberScale scales the view to a rubber-band rectangle; Readonly
    /// leaves a diagram's blocks without mouse input.
    /// </summary>
    public enum SelectorMode
    {
        Select,
        RubberScale,
        Readonly,
    }
}
