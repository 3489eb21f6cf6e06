/*
 * Extension that adds a user setting only when no entry with the same name exists, so existing
 * values are kept.
 */
using System.Linq;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Common
{
	public static class UserSettingsSectionHelper
	{
        public static void SetIfNew(this UserSettingsSection<UserSetting> section, UserSetting userSetting)
		{
			var setting = section.FirstOrDefault(x => x.Name == userSetting.Name);
			if (setting == null)
				section.Add(userSetting);
		}
    }
}
