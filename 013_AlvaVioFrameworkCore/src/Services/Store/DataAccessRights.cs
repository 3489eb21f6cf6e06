namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Права доступа к найденным проектам
    /// </summary>
    public enum DataAccessRights
    {
        /// <summary>
        /// Проект пользователя: доступ ограничен правами на его файлы
        /// </summary>
        Restriced,
        /// <summary>
        /// Только чтение (системные библиотеки)
        /// </summary>
        ReadOnly,
    }
}
