namespace SolreVel.Services.WorkingWithSetting
{
    using SolreVel.Common;

    /// <summary>
    /// Пути к файлам пользовательских настроек службы и монитора
    /// </summary>
    public class ServiceSettingsService : SingletonBase<ServiceSettingsService>
    {
        private ServiceSettingsService()
        {
        }

        public string UserSettingsPath { get; private set; }

        public string MonitorSettingsPath { get; private set; }

        public void InitPaths(string userSettingsPath, string monitorSettingsPath)
        {
            UserSettingsPath = userSettingsPath;
            MonitorSettingsPath = monitorSettingsPath;
        }
    }
}
