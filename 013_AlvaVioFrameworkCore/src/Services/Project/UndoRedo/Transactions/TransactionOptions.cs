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
        TopTransaction = 0x00000004
    }
}
