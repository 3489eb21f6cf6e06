/*
 * Serializable name and value pair; PingSettings and MonitorSettings look entries up by Name.
 */
using System;

namespace SoltaRio.Shared.CommonSettings.Endpoints
{
    [Serializable]
    public class UserSetting : IUserSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
