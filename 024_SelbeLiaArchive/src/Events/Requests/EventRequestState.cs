namespace SelbeLia.Archive.Events.Requests

{

    /// <summary>
    /// Состояние запроса
    /// </summary>
    public enum EventRequestState

    {

        /// <summary>
        /// Создан.
        /// </summary>
        Created,



        /// <summary>
        /// В очереди.
        /// </summary>
        Waiting,



        /// <summary>
        /// Завершен успешно.
        /// </summary>
        Completed,



        /// <summary>
        /// Удален.
        /// </summary>
        Removed,



        /// <summary>
        /// Данные порции.
        /// </summary>
        DataPortion,



        /// <summary>
        /// Все данные получены.
        /// </summary>
        DataEnd,



        /// <summary>
        /// Данные начинаются.
        /// </summary>
        DataStart

    }

}
