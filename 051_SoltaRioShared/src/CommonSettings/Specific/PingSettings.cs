/*
 * Combines a fixed ping message, read once from a name-value section, with a user-editable message
 * that is kept in a user settings section and saved through an optional callback.
 */
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Endpoints;
using System;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class PingSettings : IPingSettings
    {
        private readonly UserSettingsSection<UserSetting> _pingUserSection;
        private readonly Action _saveSection;

        public string ChangableMessage
        {
            get
            {
                // Reads null when no PingUserMessage entry exists.
                return _pingUserSection.Get("PingUserMessage")?.Value;
            }
            set
            {
                // A missing entry is created on the first assignment; otherwise its Value is
                // replaced. The save callback runs on every assignment, changed or not, and is
                // skipped only when none was supplied.
                var message = _pingUserSection.Get("PingUserMessage");
                if (message == null)
                {
                    _pingUserSection.Add(new UserSetting() { Name = "PingUserMessage", Value = value });
                }
                else
                {
                    message.Value = value;
                }
                _saveSection?.Invoke();
            }
        }
        public string FixedMessage { get; }

        public PingSettings(NameValuesCollection pingFixedSection, UserSettingsSection<UserSetting> pingUserSection,
            Action saveSection)
        {
            _pingUserSection = pingUserSection;
            _saveSection = saveSection;
            FixedMessage = pingFixedSection.Get("PingFixedMessage");
        }
    }

}
