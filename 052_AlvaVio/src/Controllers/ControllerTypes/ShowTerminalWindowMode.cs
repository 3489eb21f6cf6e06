namespace Controllers.ControllerTypes
{
    /// <summary>
    /// Общие режимы отображения окна процесса-контроллера.
    /// </summary>
    public enum ShowTerminalWindowMode
    {
        /// <summary>
        /// Показывать окно.
        /// </summary>
        ShowWindow = 0,

        /// <summary>
        /// Писать весь вывод терминального окна в файл.
        /// </summary>
        WriteToFile = 1,

        /// <summary>
        /// Не показывать окно и не писать сообщения в файл.
        /// </summary>
        None = 2,
        /// <summary>
        /// Показывать окно свёрнутым.
        /// </summary>
        Min = 3,
        /// <summary>
        /// Показывать окно свёрнутым, не делая его активным.
        /// </summary>
        MinInactive = 4
    }
}
