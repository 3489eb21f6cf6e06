namespace BelvaLia.Interpreters.Core.Elements.Tasks
{
    /// <summary>
    /// ST is the only member and is numbered 0.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Текст программы на функционально структурированном языке (Structured Text) 
        /// </summary>
        ST,
    }
}
