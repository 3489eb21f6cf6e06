// Stand-in for Stimulsoft's StiLocalization (Stimulsoft.Base.Localization), not served: the text lookup
// that the property grid calls. No Stimulsoft localization file ships here, so a lookup gives the key.
namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        /// <summary>
        /// Text of the key in the category; the key itself when no text is loaded for it.
        /// </summary>
        public static string Get(string category, string key)
        {
            return key;
        }
    }
}
