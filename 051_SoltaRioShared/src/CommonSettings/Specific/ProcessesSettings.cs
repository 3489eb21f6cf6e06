/*
 * Implements the process settings on top of two mutable user-settings lists and a fixed section of
 * process definitions. The four properties parse and rewrite name/value strings in the general
 * list. The running list keeps a running flag for each process name and instance number. Changes
 * are persisted through the save callback, which the constructor also calls once after seeding
 * defaults.
 */
using System;
using System.Linq;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class ProcessesSettings : IProcessesSettings
    {
        /// <summary>
        /// Holds only the fixed endpoints whose Key equals FixedSettingsNames.Process, copied into
        /// an array once at construction.
        /// </summary>
        public IProcessFixedSetting[] Processes { get; }

        public IGlobalSettings GlobalSettings { get; }

        /// <summary>
        /// Parsed with int.Parse on every read, so a missing entry gives 1 and non-numeric text
        /// throws FormatException. The setter ignores a missing entry and saves only when the text
        /// differs: a stored "2" and the value 2 match, so nothing is saved.
        /// </summary>
        public int InstanceCount
        {
            get
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.InstanceCount);
                if (setting == null)
                    return 1;
                return int.Parse(setting.Value);
            }
            set
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.InstanceCount);
                if (setting == null)
                    return;

                if (setting.Value != value.ToString())
                {
                    setting.Value = value.ToString();
                    _saveUserSettingsCallback();
                }
            }
        }

        /// <summary>
        /// A missing entry reads as empty; the constructor seeds this entry from
        /// GlobalSettings.AppDataPath.
        /// </summary>
        public string WorkFolder
        {
            get
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.WorkFolder);
                if (setting == null)
                    return "";
                return setting.Value;
            }
            set
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.WorkFolder);
                if (setting == null)
                    return;

                if (setting.Value != value)
                {
                    setting.Value = value;
                    _saveUserSettingsCallback();
                }
            }
        }

        /// <summary>
        /// A missing entry reads as true. Otherwise only text equal to "true", ignoring case, gives
        /// true, so "TRUE" counts and any other text is false.
        /// </summary>
        public bool Autostart
        {
            get
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.Autostart);
                if (setting == null)
                    return true;
                return setting.Value.ToLower() == "true";
            }
            set
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.Autostart);
                if (setting == null)
                    return;

                // Compared in lower case, so a stored "true" matches bool.ToString() "True" and no
                // save happens; a changed value is stored as "True" or "False".
                if (setting.Value?.ToLower() != value.ToString().ToLower())
                {
                    setting.Value = value.ToString();
                    _saveUserSettingsCallback();
                }
            }
        }

        public string MplcArgs
        {
            get
            {
                // MplcArgs is seeded empty by the constructor, so a missing entry reads as empty.
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.MplcArgs);
                if (setting == null)
                    return "";
                return setting.Value;
            }
            set
            {
                var setting = _generalProcessesSection.FirstOrDefault(x => x.Name == UserSettingsNames.MplcArgs);
                if (setting == null)
                    return;

                if (setting.Value != value)
                {
                    setting.Value = value;
                    _saveUserSettingsCallback();
                }
            }
        }

        /// <summary>
        /// SetIfNew only fills in missing names, so values already in the section survive and the
        /// defaults apply only where an entry is absent.
        /// </summary>
        public ProcessesSettings(UserSettingsSection<UserSetting> generalProcessesSection, UserSettingsSection<UserProcessSetting> runningProcessesSection,
                                ProcessesManagerSection processesFixedSection, IGlobalSettings globalSettings, Action saveUserSettingsCallback)
        {
            _generalProcessesSection = generalProcessesSection;
            _runningProcessesSection = runningProcessesSection;
            _saveUserSettingsCallback = saveUserSettingsCallback;

            Processes = processesFixedSection.ProcessesManagerEndpoints.Where(x => x.Key == FixedSettingsNames.Process).ToArray();
            GlobalSettings = globalSettings;

            //first setup!
            _generalProcessesSection.SetIfNew(new UserSetting{Name = UserSettingsNames.Autostart, Value = "true"});
            _generalProcessesSection.SetIfNew(new UserSetting{Name = UserSettingsNames.InstanceCount, Value = "1"});

            // Reads GlobalSettings, so this must come after the assignment above.
            _generalProcessesSection.SetIfNew(new UserSetting{Name = UserSettingsNames.WorkFolder, Value = GlobalSettings.AppDataPath});

            _generalProcessesSection.SetIfNew(new UserSetting{Name = UserSettingsNames.MplcArgs, Value = ""});

            // Saves unconditionally, so a first run persists the seeded defaults. There is no null
            // check here, so the callback must not be null.
            _saveUserSettingsCallback();
        }

        /// <summary>
        /// Finds the record for this name and instance number, adding one if absent, so through
        /// this method and EnsureStopped each pair is stored once. It then marks the record running
        /// and saves even if nothing changed. The default of 0 applies only to calls made on the
        /// class.
        /// </summary>
        public void EnsureStarted(string processName, int instanceNumber = 0)
        {
            var processSetting = _runningProcessesSection.FirstOrDefault(x => x.Name == processName && x.InstanceNumber == instanceNumber);
            if (processSetting == null)
            {
                processSetting = new UserProcessSetting();
                processSetting.InstanceNumber = instanceNumber;
                processSetting.Name = processName;
                _runningProcessesSection.Add(processSetting);
            }
            
            processSetting.IsRunning = true;
            _saveUserSettingsCallback?.Invoke();
        }

        /// <summary>
        /// Uses the same lookup and insert as EnsureStarted, so stopping an unknown pair still
        /// creates a record, with IsRunning false.
        /// </summary>
        public void EnsureStopped(string processName, int instanceNumber)
        {
            var processSetting = _runningProcessesSection.FirstOrDefault(x => x.Name == processName && x.InstanceNumber == instanceNumber);
            if (processSetting == null)
            {
                processSetting = new UserProcessSetting();
                processSetting.InstanceNumber = instanceNumber;
                processSetting.Name = processName;
                _runningProcessesSection.Add(processSetting);
            }
            processSetting.IsRunning = false;
            _saveUserSettingsCallback?.Invoke();
        }

        /// <summary>
        /// Filters the running records by the name FixedSettingsNames.Process, so records stored
        /// under other names are left out; the result is a new array.
        /// </summary>
        public IUserProcessSetting[] GetUserSettings()
        {
            return _runningProcessesSection.GetSettings(FixedSettingsNames.Process).ToArray();
        }

        /// <summary>
        /// Held by reference, so the constructor's seeding and the setters change the caller's own
        /// list.
        /// </summary>
        private UserSettingsSection<UserSetting> _generalProcessesSection;
        private UserSettingsSection<UserProcessSetting> _runningProcessesSection;
        Action _saveUserSettingsCallback;
    }
}
