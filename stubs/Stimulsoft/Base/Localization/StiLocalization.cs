// Stand-in for Stimulsoft's StiLocalization (Stimulsoft.Base.Localization), not served: the text lookup
// that the property grid and the report service call, and the chosen localization file and folder. No
// Stimulsoft localization file ships here, so no text is loaded: a lookup gives the key, or null when asked.
namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        /// <summary>
        /// Text of the key in the category; the key itself when no text is loaded for it.
        /// </summary>
        public static string Get(string category, string key)
        {
            return Get(category, key, true);
        }

        /// <summary>
        /// Text of the key in the category; without a loaded text the key when keyIfAbsent is set, else null.
        /// </summary>
        public static string Get(string category, string key, bool keyIfAbsent)
        {
            return keyIfAbsent ? key : null;
        }

        /// <summary>
        /// The localization file name (e.g. "en.xml").
        /// </summary>
        public static string Localization { get; set; }

        /// <summary>
        /// The folder of the localization files.
        /// </summary>
        public static string DirectoryLocalization { get; set; }
    }
}
