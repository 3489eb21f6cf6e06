using System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
    /// <summary>
    /// Интерфейс описывает транзакцию по изменению объектов проекта.
    /// Объект, имплементирующий данный интерфейс используется в составе using в необходимом коде
    /// для автоматического вызова методов транзакции.
    /// Режим безопасного вызова соответствует случаю, когда вызывающий код находится в контексте
    /// вызова Dispatcher - в этом случает транзакция будет корректно создана.
    /// Если транзакция создается из кода, вызываемого не из контекста вызова Dispatcher
    /// (например, при вызове обработчика события OnTimer,
    /// который вызывается в потоке обработки события Timer),
    /// то для создания транзакции необходимо вызвать необходимый код с помощью делегата
    /// ManageLogic.UIDispatcher.Invoke.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        /// <summary>
        /// Dispose ends the transaction, so create it in a using block on the UI dispatcher thread.
        /// </summary>
        IMultiAction AccumulatingAction { get; }

        /// <summary>
        /// Setting Aborted makes Dispose drop the gathered actions instead of keeping them.
        /// </summary>
        bool Aborted { get; set; }
    }
}
