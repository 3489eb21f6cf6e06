using System;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    /// <summary>
    /// Агрумент события прогресса долгой операции.
    /// </summary>
    public class NotifyLongOperationProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Описание прогресса долгой операции.
        /// </summary>
        public string DisplayText { get; private set; }

        /// <summary>
        /// Значение прогресса долгой операции.
        /// </summary>
        public double ProgressValue { get; private set; }

        /// <summary>
        /// Инициализирует аргументы прогресса долгой операции у <see cref="NotifyLongOperationProgressEventArgs"/>.
        /// </summary>
        /// <param name="displayText">Описание прогресса долгой операции.</param>
        /// <param name="progressValue">Значение прогресса долгой операции.</param>
        public NotifyLongOperationProgressEventArgs(string displayText, double progressValue)
            : base()
        {
            // The text is already normalised to an initial capital by the info object before
            // reaching subscribers.
            this.DisplayText = displayText;
            // For operations built here, a value within the 0 to 100 range of the top-level
            // operation.
            this.ProgressValue = progressValue;
        }
    }
}
