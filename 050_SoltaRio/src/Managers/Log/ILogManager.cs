namespace SoltaRio.Managers.Log
{
    /// <summary>
    /// Exposes log into both: file and debugger
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        /// Writes info message
        /// </summary>
        /// <param name="text"></param>
        void WriteInfo(string text);

        /// <summary>
        /// Writes an info message as debugger information
        /// </summary>
        /// <param name="text"></param>
        void WriteDebugInfo(string text);

        /// <summary>
        /// Writes an error message
        /// </summary>
        /// <param name="text"></param>
        void WriteError(string text);

        /// <summary>
        /// Writes an error message as debugger information
        /// </summary>
        /// <param name="text"></param>
        void WriteDebugError(string text);

        /// <summary>
        /// Writes a warning message
        /// </summary>
        /// <param name="text"></param>
        void WriteWarning(string text);

        /// <summary>
        /// Writes a warning message as debugger information
        /// </summary>
        /// <param name="text"></param>
        void WriteDebugWarning(string text);

        /// <summary>
        /// Allows getting the logs absolute folder path
        /// </summary>
        string LogsFolderAbsolutePath { get; }
    }
}
