using SoltaRio.Bus;

namespace SoltaRio.LocalEvents
{
    /// <summary>
    /// Sent to log server messages, both errors and warnings
    /// </summary>
    public class LogEvent : ILocalEvent
    {
        /// <summary>
        /// Whether it is an error message or not
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// Whether it is a warning message or not
        /// </summary>
        public bool IsWarning { get; set; }

        /// <summary>
        /// The text to be sent
        /// </summary>
        public string Text { get; set; }
    }
}
