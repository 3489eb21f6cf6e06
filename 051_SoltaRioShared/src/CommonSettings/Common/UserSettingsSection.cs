/*
 * Serializable list of named user settings. Get returns the first entry with a matching Name, or
 * null. GetSettings lazily yields every match and nothing for an empty list, so all duplicates
 * under one name are returned.
 */
using System.Collections.Generic;
using System.Linq;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Common
{
    [System.Serializable]
    public class UserSettingsSection<TEndpoint> : List<TEndpoint>
        where TEndpoint : class, IUserSetting
    {
        public TEndpoint Get(string settingName)
        {
            return this.FirstOrDefault(x => x.Name == settingName);
        }

        public IEnumerable<TEndpoint> GetSettings(string name)
        {
            if (this.Count == 0)
                yield break;
           
            foreach (var processEndpointElement in this.Where(x => x.Name == name))
            {
                yield return processEndpointElement;
            }
        }
    }
}
