using System;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Тип сообщения генератора кода.
    /// </summary>
    public enum ModelBridgeMessageTypes
    {
        Debug,
        Warning,
        Warn = Warning,
        Error,
        /// <summary>
        /// Элемент отображается с ограничениями
        /// </summary>
        ProvidesLimitedDisplay,
        /// <summary>
        /// Функциональность не поддерживается
        /// </summary>
        FunctionalProblem
    }

    /// <summary>
    /// Сообщение генератора кода: текст, тип и объект проекта (Tag), к которому оно относится.
    /// </summary>
    public class ModelBridgeMessageEventArgs : EventArgs
    {
        public ModelBridgeMessageEventArgs(string message, ModelBridgeMessageTypes type, long tag)
        {
            Message = message;
            Type = type;
            Tag = tag;
        }

        public string Message { get; private set; }

        public ModelBridgeMessageTypes Type { get; private set; }

        public long Tag { get; private set; }

        public override string ToString()
        {
            return $"{Type}: {Message} ({Tag})";
        }
    }

    /// <summary>
    /// Исключение при генерации кода.
    /// </summary>
    public class ModelBridgeExceptionEventArgs : EventArgs
    {
        public ModelBridgeExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    /// <summary>
    /// Сообщение генератора кода для журнала сообщений: текст и идентификатор объекта проекта (0 - без объекта).
    /// </summary>
    public class CodeGeneratorMessage
    {
        public CodeGeneratorMessage(string message, long sourceID)
        {
            Message = message;
            SourceID = sourceID;
        }

        public string Message { get; private set; }

        public long SourceID { get; private set; }
    }
}
