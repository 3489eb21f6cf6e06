/*
 * Declares controller loading stages, connection request modes, restart reasons with display names
 * and the restart-detected event handler type.
 */
namespace Controllers.RT
{
    /// <summary>
    /// Members take 0 to 4 in declared order, with Ready last.
    /// </summary>
    public enum ControllerLoadingState
    {
        NeedConnection,
        NeedLoadConfig,
        NeedCheckNewConfig,
        NeedSendConsts,
        Ready,
    }

    public delegate void ControllerRestartDetectedEventHandler(object sender, ControllerRestartDetectedEventArgs e);

    public enum RequestConnectionType { None, AddToQueue, OnNextOrder, BreakCurrentConnection }

    public enum ControllerRestartReason
    {
        [AlvaVio.Library.MyDisplayName("Неизвестна")]
        UnknownReason,
        [AlvaVio.Library.MyDisplayName("Загрузка конфигурации")]
        LoadConfig,
        [AlvaVio.Library.MyDisplayName("Ручной перезапуск")]
        ManualRestart,
    }
}
