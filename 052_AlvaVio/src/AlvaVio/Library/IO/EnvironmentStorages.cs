namespace AlvaVio.Library.IO
{
    /// <summary>
    /// Категории папок для стандартных каталогов пользователя.
    /// </summary>
    public enum EnvironmentStorages
    {
        /// <summary>
        /// Each member names a standard folder category for storage paths.
        /// </summary>
        CommonDocuments,
        ApplicationData,
        CommonApplicationData
    }
}
