/*
 * Serializable record of one process instance's run state, identified by Name and InstanceNumber
 * and stored in UserSettings.RunningProcessesSection.
 */
using System;

namespace SoltaRio.Shared.CommonSettings.Endpoints
{
    [Serializable]
    public class UserProcessSetting : IUserSetting, IUserProcessSetting
    {
        public string Name { get; set; }
        public int InstanceNumber { get; set; }
        public bool IsRunning { get; set; }
    }
}
