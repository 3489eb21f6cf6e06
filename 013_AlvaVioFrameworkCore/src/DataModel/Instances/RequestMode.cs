namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Определяет режим запроса.
    /// </summary>
    public enum RequestMode
    {
        /// <summary>
        /// Не требуется вычислять значение, просто сохранить запрос.
        /// </summary>
        NoRequest,

        /// <summary>
        /// Запрос требуется выполнить асинхронно.
        /// </summary>
        AsyncRequest,

        /// <summary>
        /// Запрос требуется выполнить ожидая. Такие запросы имеет смысл использовать
        /// для обработки редких событий.
        /// </summary>
        WaitRequest
    };
}
