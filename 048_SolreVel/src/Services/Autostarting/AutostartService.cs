namespace SolreVel.Services.Autostarting
{
    using SolreVel.SelfContainedCommands;
    using SolreVel.Services.ClientRunning;

    /// <summary>
    /// Команда открытия клиента, общая для трея, окна процессов и настроек, и автозапуск клиента
    /// при старте монитора.
    /// </summary>
    public static class AutostartService
    {
        public static OpenHmiCommand OpenHmiCommand { get; private set; }

        /// <summary>
        /// Opens the client when the client settings ask for autostart.
        /// </summary>
        public static void StartClientIfNeeded()
        {
            if (!ClientSettingsService.Instance.Autostart) return;

            EveryTimeAction();
            OpenHmiCommand.Execute(null);
        }

        /// <summary>
        /// Creates the shared command for the instance named in the client address.
        /// </summary>
        public static void EveryTimeAction()
        {
            if (OpenHmiCommand == null)
            {
                OpenHmiCommand = new OpenHmiCommand(ClientUrlHelper.GetInstanceNumberFromUrl(ClientSettingsService.Instance.Url));
            }
        }
    }
}
