using AlvaVio.Library;

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    /// Типы синхронизации данных импорта.
    /// </summary>
    public enum ImportProjectAutoSyncType
    {
        /// <summary>
        /// Не выполнять.
        /// </summary>
        [MyDisplayName("Нет")]
        None = 0,

        /// <summary>
        /// Выполнить при старте.
        /// </summary>
        [MyDisplayName("При старте")]
        AtStart = 1,

        /// <summary>
        /// Выполнить при изменении.
        /// </summary>
        [MyDisplayName("При изменении")]
        AtChange = 2
    }
}
