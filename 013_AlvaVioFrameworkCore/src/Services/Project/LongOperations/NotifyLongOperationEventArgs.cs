using System;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    /// <summary>
    /// Агрумент события изменения состояния долгой операции.
    /// </summary>
    public class NotifyLongOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Признак выполняется ли операция.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Инициализирует аргументы изменения состояния долгой операции у <see cref="NotifyLongOperationEventArgs"/>.
        /// </summary>
        /// <param name="isRunning">Признак работает ли сейчас долгая операция.</param>
        public NotifyLongOperationEventArgs(bool isRunning)
            : base()
        {
            // True when the operation is starting, false when it stops.
            this.IsRunning = isRunning;
        }
    }
}
