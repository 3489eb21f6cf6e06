namespace SelbeLia.Inheritance
{
    /// <summary>
    /// Tells a comparison which context it runs in; the value only matters to code that checks for
    /// it.
    /// </summary>
    public enum ComparisonContext
    {
        /// <summary>
        /// В текущей версии без смысла.
        /// Но вероятно появится смысл
        /// если возникнет метод
        /// сравнения объектов новой компоновки.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Marks a comparison made for an item nested inside a function block.
        /// </summary>
        FbSubItem = 1
    }
}
