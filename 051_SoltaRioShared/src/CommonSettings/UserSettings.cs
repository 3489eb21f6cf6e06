/*
 * Serializable root of per-user settings that groups five sections. The running-processes section
 * holds UserProcessSetting items, and the others hold plain name and value UserSetting items.
 */
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings
{
    [System.Serializable]
    public class UserSettings
    {
        public UserSettingsSection<UserSetting> PingSection { get; set; }
        public UserSettingsSection<UserProcessSetting> RunningProcessesSection { get; set; }
        public UserSettingsSection<UserSetting> GeneralProcessesSection { get; set; }
        public UserSettingsSection<UserSetting> MonitorSection { get; set; }
        public UserSettingsSection<UserSetting> BaloonSection { get; set; }
    }
}
