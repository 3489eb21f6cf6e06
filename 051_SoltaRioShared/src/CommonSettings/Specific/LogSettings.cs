/*
 * Immutable log-location settings, set once by the constructor.
 */
using SoltaRio.Shared.CommonSettings.Abstractions;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class LogSettings: ILogSettings
    {
        public string AppFolderPath { get; }
        public string FolderRelativePath { get; }
        public string ServiceName { get; }

        /// <summary>
        /// The userSettingsPath argument becomes AppFolderPath; there is no property under its own
        /// name.
        /// </summary>
        public LogSettings(string userSettingsPath, string folderRelativePath, string serviceName)
        {
            AppFolderPath = userSettingsPath;
            ServiceName = serviceName;
            FolderRelativePath = folderRelativePath;
        }
    }
}
