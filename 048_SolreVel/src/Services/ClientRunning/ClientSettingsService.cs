namespace SolreVel.Services.ClientRunning
{
    using SolreVel.Common;
    using SoltaRio.Shared.CommonSettings.Abstractions;

    /// <summary>
    /// Настройки клиента (HMI), хранящиеся в пользовательских настройках монитора.
    /// Каждое изменение сохраняется в файл через MonitorSettings.
    /// </summary>
    public class ClientSettingsService : SingletonBase<ClientSettingsService>
    {
        private IMonitorSettings _settings;

        private ClientSettingsService()
        {
        }

        public void Initialize(IMonitorSettings settings)
        {
            _settings = settings;
        }

        public string Url
        {
            get { return _settings.ClientUrl; }
            set { _settings.ClientUrl = value; }
        }

        public bool Autostart
        {
            get { return _settings.ClientAutostart; }
            set { _settings.ClientAutostart = value; }
        }

        public bool FullScreen
        {
            get { return _settings.ClientFullScreen; }
            set { _settings.ClientFullScreen = value; }
        }

        public string ClientArgs
        {
            get { return _settings.ClientArgs; }
            set { _settings.ClientArgs = value; }
        }
    }
}
