/*
 * Mutable value type holding a set of settings (version, paths, work folder and a service flag),
 * each property set on its own.
 */
namespace SolreVel.Prompt
{
    public struct SettingsStruct
    {
        public string Suffix { get; set; }

        public bool EnableService { get; set; }

        public string AppRoamingPath { get; set; }

        public string UserSettingsPath { get; set; }

        public string MonitorSettingsPath { get; set; }

        public string Version { get; set; }

        public string WorkFolder { get; set; }
    }
}
