namespace BelvaLia.Interpreters.Core
{
    /// <summary>
    /// Explicit values from 0 to 5 keep each mode's number fixed regardless of member order.
    /// </summary>
    public enum TextBoxElementTypes
    {
        Default = 0,
        Multiline = 1,
        Password = 2,
        Hidden= 3,
        Input = 4,
        Link = 5
    }
}
