namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Type here is a settable string, unlike the read-only Type on elements and events.
    /// </summary>
    public interface ICustomParameter : IRenderable
    {
        /// <summary>
        /// Роль параметра
        /// </summary>
        string Role { get; set; }
        /// <summary>
        /// Значение параметра
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Тип параметра
        /// </summary>
        string Type { get; set; }
    }
}
