namespace SelbeLia.View.Common
{
    /// <summary>
    /// Each constant is only the command word; the text after it and a space is the path, e.g.
    /// "SetIcon" followed by the path. Changing a value changes the command text that callers build
    /// and match.
    /// </summary>
    public class UICommands
    {
        /// <summary>
        /// Команда установки иконки. Формат команды "SetIcon Path"
        /// </summary>
        public const string SetIconCommmand = "SetIcon";

        /// <summary>
        /// Команда установки видео. Формат команды "SetVideo Path"
        /// </summary>
        public const string SetVideoCommmand = "SetVideo";

        /// <summary>
        /// Команда удаления иконки. Формат команды "DeleteIcon Path"
        /// </summary>
        public const string DeleteIconCommmand = "DeleteIcon";
    }
}
