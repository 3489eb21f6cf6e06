using System.Collections.Specialized;
using System.Configuration;
using SoltaRio.Shared.CommonSettings.Common;

namespace SoltaRio.Shared.Ensuring
{
    /// <summary>
    /// Reads a required setting; a missing or empty one is reported with its key.
    /// </summary>
    public static class EnsureHelper
    {
        public static string GetEnsured(this NameValuesCollection section, string key)
        {
            return Ensure(section?.Get(key), key);
        }

        public static string GetEnsured(this NameValueCollection section, string key)
        {
            return Ensure(section?[key], key);
        }

        private static string Ensure(string value, string key)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ConfigurationErrorsException($"Required setting \"{key}\" is missing");
            return value;
        }
    }
}
