namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl
{
    // Действия с версией модуля хранения
    public enum VersionControlActionType
    {
        /// <summary>
        /// Kinds of version-control actions recorded for the store.
        /// </summary>
        RevertToOldTrans,  // откатить действия хранилища до одной из старых транзакций
        WriteTransEntry    // записать действия для контроля версий
    }

}
