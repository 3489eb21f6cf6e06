namespace AlvaVio.Library.IO
{
    /// <summary>
    /// Пути к расположениям окружения
    /// </summary>
    public enum EnvironmentStorages
    {
        /// <summary>
        /// Пользовательские документы
        /// </summary>
        CommonDocuments,
        /// <summary>
        /// Пользовательские настройки
        /// </summary>
        ApplicationData,
        /// <summary>
        /// Конфигурационные файлы
        /// </summary>
        CommonApplicationData
    }
}
