/*
 * Contract for process settings: fixed process definitions, an editable instance count, work
 * folder, autostart flag and arguments, and calls that record a named instance as started or
 * stopped.
 */
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface IProcessesSettings
    {
        IGlobalSettings GlobalSettings { get; }
        IProcessFixedSetting[] Processes { get;  }

        int InstanceCount { get; set; }
        string WorkFolder { get; set; }
        bool Autostart { get; set; }

        string MplcArgs { get; set; }

        IUserProcessSetting[] GetUserSettings();

        void EnsureStopped(string processName,int instanceNumber);

        void EnsureStarted(string processName, int instanceNumber);
        

    }
}
