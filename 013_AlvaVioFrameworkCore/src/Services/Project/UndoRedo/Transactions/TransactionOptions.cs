namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
    using global::System;

    /// <summary>
    /// Перечисление определяет опции транзакции.
    /// </summary>
    [Flags]
    public enum TransactionOptions
    {
        /// <summary>
        /// Принудительно заменить наименование транзакции.
        /// </summary>
        None = 0,

        OverrideName = 0x00000001,

        /// <summary>
        /// Отключить сбор действий.
        /// </summary>
        DisableRecordActions = 0x00000002,

        /// <summary>
        /// Завершение транзакций в конце использования.
        /// </summary>
        TopTransaction = 0x00000004,

        /// <summary>
        /// Объединить действия транзакции с последним действием истории (один шаг отмены).
        /// </summary>
        CombineLast = 0x00000008,

        /// <summary>
        /// Записать действия транзакции прямо в историю, минуя открытую внешнюю транзакцию.
        /// </summary>
        InsertToHistory = 0x00000010
    }
}
