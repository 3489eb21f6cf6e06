namespace SolreVel.Services.TitleRetrieving
{
    /// <summary>
    /// Заголовки окон и подсказка трея. Имя службы задается в Init.
    /// </summary>
    public static class TitleService
    {
        private static string _serviceName = string.Empty;

        private static string _appRoamingPath = string.Empty;

        public static string ShortTitle { get; } = "Процессы";

        public static string ShortSettingsTitle { get; } = "Настройки";

        public static string ExitTitle { get; } = "Выход";

        public static void Init(string serviceName, string appRoamingPath)
        {
            _serviceName = serviceName;
            _appRoamingPath = appRoamingPath;
        }

        public static string GetTitleForProcsWindow(bool onlyClient)
        {
            return onlyClient ? "Монитор клиента" : $"Процессы службы {_serviceName}";
        }

        public static string GetSettingsTitle()
        {
            return $"Настройки {_serviceName}";
        }

        public static string GetTrayHint(bool onlyClient)
        {
            return onlyClient ? "Монитор клиента" : $"Монитор службы {_serviceName}";
        }
    }
}
