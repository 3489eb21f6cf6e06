namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Select picks items, while RubberScale scales the view to a rubber-band rectangle.
    /// </summary>
    public enum SelectorMode
    {
        Select,
        RubberScale,
    }
}
