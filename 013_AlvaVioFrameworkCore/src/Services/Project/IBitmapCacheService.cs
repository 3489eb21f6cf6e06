namespace AlvaVio.Framework.Core.Services.Project
{
    /// <summary>
    /// Сервис кэша изображений.
    /// </summary>
    public interface IBitmapCacheService
    {
        /// <summary>
        /// Сбросить кэш.
        /// </summary>
        void ResetCache();
    }
}
