namespace BelvaLia.Interpreters.Core
{
    /// <summary>
    /// Members carry no explicit values, so their numbers follow declaration order; inserting a
    /// member in the middle renumbers the ones after it.
    /// </summary>
    public enum ConnectionSourceType
    {
        Scheme,
        ScreenTask,
        DataSource
    }

    /// <summary>
    /// Numbered implicitly from Server = 0 through ProtocolTask = 9, so adding a member anywhere
    /// but the end shifts every value after it.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Соединение сервер-клиент
        /// </summary>
        Server,
        /// <summary>
        /// Соединение клиент-сервер
        /// </summary>
        Client,
        /// <summary>
        /// Соединение SVG-элементов
        /// </summary>
        Svg,
        /// <summary>
        ///  Статичное соединение для редактора
        /// </summary>
        Static,
        /// <summary>
        /// Соединение сценария с параметрами сценариев
        /// </summary>
        Action,
        /// <summary>
        /// Соединение условия с параметрами сценариев
        /// </summary>
        Condition,
        /// <summary>
        /// Соединение, для отрисовки трендов
        /// </summary>
        Trendline,
        /// <summary>
        /// Соединение события с @Trigger/@Method.Параметры 
        /// </summary>
        Event,
        /// <summary>
        /// Соединение с функциональным блоком мнемосхемы
        /// </summary>
        FunctionBlock,

        ProtocolTask
    }

    /// <summary>
    /// Имена типов действий на клиенте.
    /// </summary>
    public static class Constants
    {
        public const string ACTION_SHOW_TASKBAR = "ShowTaskBar";
    }

}
