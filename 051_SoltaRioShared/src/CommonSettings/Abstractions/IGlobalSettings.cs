/*
 * Read-only contract for global configuration values: the base, user-settings, app-data and
 * roaming paths, plus the version, service name and suffix.
 */
using System;

namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface  IGlobalSettings
    {
        string BasePath { get;  }
        string Version { get;}
        string ServiceName { get;  }
        string UserSettingsPath { get; }
        string AppDataPath { get;}
        string Suffix { get; }
        string UserSettingsFullPath { get; }
        string AppRoamingPath { get; }
    }
}
