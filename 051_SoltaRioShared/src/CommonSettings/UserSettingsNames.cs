/*
 * Names of the entries stored in user settings sections.
 */
namespace SoltaRio.Shared.CommonSettings
{
    public static class UserSettingsNames
	{
        /// <summary>
        /// Same text as FixedSettingsNames.Process.
        /// </summary>
        public const string Process = "Process";
        public const string PingUserMessage = "PingUserMessage";
        /// <summary>
        /// InstanceCount, Autostart, WorkFolder and MplcArgs name the entries that
        /// ProcessesSettings seeds, reads and writes in its general section.
        /// </summary>
        public const string InstanceCount = "InstanceCount";
        public const string Autostart = "Autostart";
        public const string WorkFolder = "WorkFolder";
        public const string MplcCount = "MplcCount";
        public const string MplcArgs = "MplcArgs";
        public const string ClientUrl = "ClientUrl";
        public const string ClientArgs = "ClientArgs";
        public const string ClientAutostart = "ClientAutostart";
        public const string ClientFullScreen = "ClientFullScreen";
        public const string BaloonDoneFlag = "BaloonDoneFlag";
	}
}
