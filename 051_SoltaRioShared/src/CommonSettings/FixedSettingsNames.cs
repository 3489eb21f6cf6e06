/*
 * Key names used to look up fixed configuration values.
 */
namespace SoltaRio.Shared.CommonSettings
{
    public static class FixedSettingsNames
    {
        public const string BasePath = "BasePath";
        public const string UserSettingsRelativePath = "UserSettingsRelativePath";
        public const string MonitorUserSettingsRelativePath = "MonitorUserSettingsRelativePath";
        public const string AppDataPath = "AppDataPath";
        public const string Version = "Version";
        public const string ServiceName = "ServiceName";
        public const string Suffix = "Suffix";
        /// <summary>
        /// ProcessesSettings keeps only fixed endpoints whose Key equals this value as process
        /// definitions. GetUserSettings also returns only running records with this Name.
        /// </summary>
        public const string Process = "Process";
        public const string ProcessesRelativePath = "ProcessesRelativePath";
        public const string InstanceNumber = "InstanceNumber";
        public const string MplcBasePort = "MplcBasePort";
        public const string MplcBaseDebugPort = "MplcBaseDebugPort";
        public const string PingFixedMessage = "PingFixedMessage";
        public const string LogsFolderRelativePath = "LogsFolderRelativePath";
    }
}
