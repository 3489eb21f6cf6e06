/*
 * Exposes four monitor client options that are stored as string entries in a user settings
 * section, and persists changes through a save callback supplied by the owner. The constructor
 * seeds the section from appSettings and saves once. After that, each getter looks up its entry by
 * name, and each setter writes and saves only when the value differs. Setters never create
 * entries: if the named entry is missing, the assignment is dropped.
 */
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Endpoints;
using System;
using System.Configuration;
using System.Linq;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class MonitorSettings : IMonitorSettings
    {
        private UserSettingsSection<UserSetting> _monitorSection;
        /// <summary>
        /// Invoked after every stored change and once at the end of construction; it is called
        /// directly, so it must not be null.
        /// </summary>
        private Action _saveUserSettingsCallback;
        public string ClientUrl
        {
            get
            {
                var clientUrlSetting = _monitorSection.FirstOrDefault(x => x.Name == "ClientUrl");
                if (clientUrlSetting == null)
                {
                    // A missing entry reads as an empty string, but an entry whose Value is null
                    // returns null.
                    return "";
                }
                return clientUrlSetting.Value;
            }
            set
            {
                var clientUrlSetting = _monitorSection.FirstOrDefault(x => x.Name == "ClientUrl");
                if (clientUrlSetting == null)
                {
                    return;
                }
                // This is an ordinal string comparison, so a change in letter case alone still
                // triggers a save.
                if (clientUrlSetting.Value != value)
                {
                    clientUrlSetting.Value = value;
                    _saveUserSettingsCallback();
                }
            }
        }

        public string ClientArgs
        {
            get
            {
                var clientArgsSetting = _monitorSection.FirstOrDefault(x => x.Name == "ClientArgs");
                if (clientArgsSetting == null)
                {
                    return "";
                }
                return clientArgsSetting.Value;
            }
            set
            {
                var clientArgsSetting = _monitorSection.FirstOrDefault(x => x.Name == "ClientArgs");
                if (clientArgsSetting == null)
                {
                    return;
                }
                if (clientArgsSetting.Value != value)
                {
                    clientArgsSetting.Value = value;
                    _saveUserSettingsCallback();
                }
            }
        }
        public bool ClientAutostart
        {
            get
            {
                var res = _monitorSection.FirstOrDefault(x => x.Name == "ClientAutostart");
                if (res == null || res.Value == null)
                {
                    return false;
                }
                // Only text equal to "true" ignoring case reads true. "True" or "TRUE" give true,
                // while "1" or "yes" give false, and a missing entry or null value gives false.
                return res.Value.ToLower() == true.ToString().ToLower();
            }
            set
            {
                var res = _monitorSection.FirstOrDefault(x => x.Name == "ClientAutostart");
                if (res == null)
                {
                    return;
                }
                // Because both sides are lowercased, a stored "true" is left alone when true is
                // assigned. A real change writes "True" or "False" and saves.
                if (res.Value?.ToLower() != value.ToString().ToLower())
                {
                    res.Value = value.ToString();
                    _saveUserSettingsCallback();
                }
            }
        }
        public bool ClientFullScreen
        {
            get
            {
                var res = _monitorSection.FirstOrDefault(x => x.Name == "ClientFullScreen");
                if (res == null || res.Value == null)
                {
                    // Unlike ClientAutostart, a missing entry or null value reads as true here.
                    return true;
                }
                return res.Value.ToLower() == true.ToString().ToLower();
            }
            set
            {
                var res = _monitorSection.FirstOrDefault(x => x.Name == "ClientFullScreen");
                if (res == null)
                {
                    return;
                }
                if (res.Value?.ToLower() != value.ToString().ToLower())
                {
                    res.Value = value.ToString();
                    _saveUserSettingsCallback();
                }
            }
        }

        /// <summary>
        /// For each of the four names, a UserSetting is built from
        /// ConfigurationManager.AppSettings, which yields null for a key missing from appSettings,
        /// and is handed to SetIfNew. The section is then saved once, so the callback must already
        /// work during construction.
        /// </summary>
        public MonitorSettings(UserSettingsSection<UserSetting> monitorSection, Action saveUserSettingsCallback)
        {
            _monitorSection = monitorSection;
            _saveUserSettingsCallback = saveUserSettingsCallback;
            _monitorSection.SetIfNew(new UserSetting() { Name="ClientUrl", Value= ConfigurationManager.AppSettings["ClientUrl"] });
            _monitorSection.SetIfNew(new UserSetting() { Name = "ClientArgs", Value = ConfigurationManager.AppSettings["ClientArgs"] });
            _monitorSection.SetIfNew(new UserSetting() { Name = "ClientAutostart", Value = ConfigurationManager.AppSettings["ClientAutostart"] });
            _monitorSection.SetIfNew(new UserSetting() { Name = "ClientFullScreen", Value = ConfigurationManager.AppSettings["ClientFullScreen"] });
            _saveUserSettingsCallback();
        }
    }

}
