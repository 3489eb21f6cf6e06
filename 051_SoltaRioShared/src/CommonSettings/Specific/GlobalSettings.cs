/*
 * Immutable holder of service-wide paths and identifiers, filled once by the constructor.
 */
using System;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.Ensuring;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class GlobalSettings: IGlobalSettings
    {
        public string BasePath { get; }
        public string ServiceName { get; }
        public string UserSettingsPath { get; }
        public string Version { get; }
        public string Suffix { get; }
        public string AppDataPath { get; }
        public string UserSettingsFullPath { get; }
        public string AppRoamingPath { get; }

        /// <summary>
        /// Version, Suffix and UserSettingsPath are read from the global section through
        /// EnsureHelper.GetEnsured under the keys shown. Every other property is stored from its
        /// argument unchanged, so UserSettingsFullPath is not derived from UserSettingsPath here.
        /// </summary>
        public GlobalSettings(string serviceName, string basePath, string appDataPath, NameValuesCollection globalSection, string userSettingsFullPath, string appRoamingPath)
        {
            BasePath = basePath;
            ServiceName = serviceName;
            UserSettingsPath = EnsureHelper.GetEnsured(globalSection, "UserSettingsRelativePath");
            Version = EnsureHelper.GetEnsured(globalSection, "Version");
            Suffix = EnsureHelper.GetEnsured(globalSection, "Suffix");
            AppDataPath = appDataPath;
            UserSettingsFullPath = userSettingsFullPath;
            AppRoamingPath = appRoamingPath;
        }
    }

}
