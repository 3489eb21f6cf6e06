using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace AlvaVio.Library.LanguageService
{
    /// <summary>
    /// Транслитерация кириллицы в латиницу и построение допустимых идентификаторов
    /// для генерируемого кода (Lua, JS).
    /// </summary>
    public static class Transliter
    {
        private static readonly Dictionary<char, string> Letters = new Dictionary<char, string>
        {
            {'а', "a"}, {'б', "b"}, {'в', "v"}, {'г', "g"}, {'д', "d"}, {'е', "e"}, {'ё', "yo"},
            {'ж', "zh"}, {'з', "z"}, {'и', "i"}, {'й', "y"}, {'к', "k"}, {'л', "l"}, {'м', "m"},
            {'н', "n"}, {'о', "o"}, {'п', "p"}, {'р', "r"}, {'с', "s"}, {'т', "t"}, {'у', "u"},
            {'ф', "f"}, {'х', "kh"}, {'ц', "ts"}, {'ч', "ch"}, {'ш', "sh"}, {'щ', "shch"},
            {'ъ', ""}, {'ы', "y"}, {'ь', ""}, {'э', "e"}, {'ю', "yu"}, {'я', "ya"}
        };

        /// <summary>
        /// Заменяет русские буквы латинскими (с сохранением регистра первой буквы), прочие символы не меняет.
        /// </summary>
        public static string TransliteChars(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            var sb = new StringBuilder(s.Length);
            foreach (var c in s)
            {
                string lat;
                if (Letters.TryGetValue(char.ToLowerInvariant(c), out lat))
                {
                    if (char.IsUpper(c) && lat.Length > 0)
                        lat = char.ToUpperInvariant(lat[0]) + lat.Substring(1);
                    sb.Append(lat);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Транслитерация с заменой символов, недопустимых в идентификаторе, на '_'.
        /// </summary>
        public static string Translite(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            var sb = new StringBuilder(TransliteChars(s));
            for (int i = 0; i < sb.Length; i++)
                if (!(sb[i] < 128 && (char.IsLetterOrDigit(sb[i]) || sb[i] == '_')))
                    sb[i] = '_';
            return sb.ToString();
        }

        /// <summary>
        /// Идентификатор: как Translite, но не начинается с цифры.
        /// </summary>
        public static string TransliteIdent(string s)
        {
            var res = Translite(s);
            return !string.IsNullOrEmpty(res) && char.IsDigit(res[0]) ? "_" + res : res;
        }

        /// <summary>
        /// Транслитерация строки, пробельные символы заменяются на '_'.
        /// </summary>
        public static string TransliteString(string s)
        {
            return ReplaceWhitespaces(TransliteChars(s));
        }

        /// <summary>
        /// Транслитерация каждого сегмента пути "a.b.c" по отдельности, точки сохраняются.
        /// </summary>
        public static string TranslitePath(string path)
        {
            if (path == null)
                return null;
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Translite(parts[i]);
            return string.Join(".", parts);
        }

        public static string ReplaceWhitespaces(string s)
        {
            return s == null ? null : Regex.Replace(s, @"\s+", "_");
        }
    }
}
