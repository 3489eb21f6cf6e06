using System;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Состояния контакта в кэше.
    /// </summary>
    [Flags]
    public enum CacheItemValueFlags
    {
        /// <summary>
        /// Получен о мастер сервера.
        /// </summary>
        SyncFromMaster = 0x0000001
    }
}
