using System;
using System.Configuration;

namespace AlvaVio.Library.SelbeLia
{
    /// <summary>
    /// Параметры программы из appSettings файла конфигурации.
    /// </summary>
    public static class MSSettings
    {
        public static string GetStringOption(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }

        /// <summary>
        /// Значение true/false (или 1/0) параметра; если параметр не задан - defaultValue.
        /// </summary>
        public static bool IsOptionEnabled(string name, bool defaultValue = false)
        {
            var value = GetStringOption(name);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            int number;
            if (int.TryParse(value, out number))
                return number != 0;
            return bool.Parse(value);
        }

        public static bool UseSelbeLia30
        {
            get { return IsOptionEnabled("UseSelbeLia30"); }
        }

        public static bool UseNewJournal
        {
            get { return IsOptionEnabled("UseNewJournal"); }
        }

        public static bool UsingNewRTPin
        {
            get { return IsOptionEnabled("UsingNewRTPin"); }
        }
    }
}
