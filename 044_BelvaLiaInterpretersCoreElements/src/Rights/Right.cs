namespace BelvaLia.Interpreters.Core.Elements.Rights
{
    /// <summary>
    /// The structure of variables for the file with the rights
    /// </summary>
    public class Right
    {
        /// <summary> Action log</summary>
        public bool WriteLog;

        /// <summary>
        /// Доступно
        /// </summary>
        public bool Enable;

        /// <summary>
        /// Недоступно
        /// </summary>
        public bool Disable;

        /// <summary>
        /// Confirmation
        /// </summary>
        public bool Confirmation;
    }
}
